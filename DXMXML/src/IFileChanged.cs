/*
 * Internal contract pairing a FileChanged event with an OnFileChanged(EventArgs) method.
 */
using System;

namespace DXMXML
{
    interface IFileChanged
    {
        event EventHandler FileChanged;
        void OnFileChanged(EventArgs e);
    }

}
