/*
 * Gives derived classes a per-property store of validation messages that data-binding clients read
 * through INotifyDataErrorInfo. Derived code calls AddError and RemoveError. Each of them changes
 * the store only when the set of messages really changes, and only then recomputes HasErrors and
 * raises ErrorsChanged for that property.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DXMXML
{
    /// <summary>
    /// Keeps validation messages per property for INotifyDataErrorInfo. Errors go to the front of a
    /// property's list and warnings to the back; a message is held once.
    /// </summary>
    public class NotifyDataErrorBase : INotifyDataErrorInfo
    {
        protected Dictionary<string, List<string>> ErrorCollection { get; } = new Dictionary<string, List<string>>();

        public bool HasErrors { get; protected set; }

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public IEnumerable GetErrors(string propertyName)
        {
            // A null name, or a property with no messages, returns null rather than an empty
            // sequence.
            return propertyName != null && ErrorCollection.ContainsKey(propertyName) ? ErrorCollection[propertyName] : null;
        }

        protected void AddError(string propertyName, string error, bool isWarning)
        {
            // A null propertyName makes the dictionary lookup throw ArgumentNullException.
            if (!ErrorCollection.ContainsKey(propertyName))
            {
                ErrorCollection[propertyName] = new List<string>();
            }
            if (!ErrorCollection[propertyName].Contains(error))
            {
                if (isWarning) ErrorCollection[propertyName].Add(error);
                else ErrorCollection[propertyName].Insert(0, error);
                OnErrorsChanged(propertyName);
            }
        }

        protected void RemoveError(string propertyName, string error)
        {
            if (ErrorCollection.ContainsKey(propertyName) && ErrorCollection[propertyName].Remove(error))
            {
                // Dropping the emptied list keeps ErrorCollection.Any() in OnErrorsChanged
                // accurate, because a key left with an empty list would keep HasErrors true.
                if (ErrorCollection[propertyName].Count == 0) ErrorCollection.Remove(propertyName);
                OnErrorsChanged(propertyName);
            }
        }

        private void OnErrorsChanged(string propertyName)
        {
            // HasErrors counts warnings too, since it only checks whether any property still has a
            // list.
            HasErrors = ErrorCollection.Any();
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }
    }
}
