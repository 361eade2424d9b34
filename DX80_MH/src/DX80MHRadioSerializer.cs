using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using System.Xml;
using System.Globalization;


namespace DX80_MH
{
    /// <summary>
    /// The element names, decimal IDs and X4 hex values are shared by the writer and the reader,
    /// and any change has to keep the two sides matching.
    /// </summary>
    public static class DX80MHRadioSerializer
    {
        private static readonly string RootTag = "mct_config";
        private static readonly string ElementTag = "mct_radio";
        private static readonly string RadioTypeElement = "type";
        private static readonly string ConfigElement = "registers";
        private static readonly string RegisterElement = "reg";
        private static readonly string RegisterIDAttribute = "id";
        private static readonly string RegValueFormatSpecifier = "X4";
        private static readonly NumberStyles RegValueFormatStyle = NumberStyles.HexNumber;

        /// <summary>
        /// Writes the provided radio's type tag and configuration elements to the supplied XML 
        /// file, creating the file if it doesn't already exist.  
        /// </summary>
        /// <param name="theRadio">The radio data to write to the XML file.</param>
        /// <param name="filename">The fully qualified name of the file to create/update.</param>
        /// <returns>TRUE if successful, otherwise FALSE.</returns>
        public static bool RadioToXML(Radio theRadio, string filename)
        {
            Boolean OperationSuccessful = false;


            XElement xmlDoc = new XElement(RootTag);

            // convert the radio to xml, and add it to the xml doc
            RadioToXElement(theRadio, xmlDoc);

            // configure our serialization parameters
            XmlWriterSettings XmlStreamSettings = new XmlWriterSettings();
            XmlStreamSettings.OmitXmlDeclaration = false;
            XmlStreamSettings.Indent = true;
            XmlStreamSettings.CloseOutput = true;
            XmlStreamSettings.WriteEndDocumentOnClose = true;

            // Create overwrites an existing file and throws if the path cannot be opened; in that
            // case the method throws rather than return false.
            using (XmlWriter XmlFileWriter = XmlWriter.Create(filename, XmlStreamSettings))
            {
                XDocument XDoc = new XDocument(xmlDoc);
                XDoc.Save(XmlFileWriter);
                XmlFileWriter.Close();
                // This is set only after Save returns, so a true result means the whole document
                // was written out.
                OperationSuccessful = true;
            }

            return OperationSuccessful;
        }

        // Writes the Radio instance's type and configuration values to the supplied root XML element
        private static void RadioToXElement(Radio theRadio, XElement documentRoot)
        {
            // build the radio element...
            XElement TheRadioElement = new XElement(ElementTag);

                //  add the element to specify the type of radio...
                XElement TypeElement = new XElement(RadioTypeElement);
                TypeElement.Value = theRadio.RadioType;
                TheRadioElement.Add(TypeElement);

                //  create the radio configuration element
                XElement ConfigurationElement = new XElement(ConfigElement);
                Dictionary<UInt16, UInt16> ConfigDictionary = theRadio.GetConfigurationData();
                List<UInt16> RegisterIndexList = ConfigDictionary.Keys.ToList();
                //      sort the registers by their ascending index
                RegisterIndexList.Sort();
                foreach (UInt16 RegisterIndex in RegisterIndexList)
                {
                    XElement RegElement = new XElement(RegisterElement);
                    // Register IDs are written in decimal, unlike the values, and are read back
                    // with a plain decimal parse.
                    RegElement.Add(new XAttribute(RegisterIDAttribute, RegisterIndex.ToString()));
                    // Values are written as four uppercase hex digits without a prefix, e.g.
                    // 0x00AB becomes "00AB"; the reader parses them back with HexNumber, so the
                    // two formats must change together.
                    RegElement.Value = ConfigDictionary[RegisterIndex].ToString(RegValueFormatSpecifier);
                    ConfigurationElement.Add(RegElement);
                }
                TheRadioElement.Add(ConfigurationElement);

            // add the radio XML element to the XML document
            documentRoot.Add(TheRadioElement);
        }

        /// <summary>
        /// Reads the supplied XML MCT Config file and returns a Dictionary with Keys composed of all known 
        /// radio register numbers and associated values listed in the supplied file. A file from any other
        /// application or source is not valid, as it will not contain an 'mct_config' root element and its 
        /// required 'mct_radio' descendant.
        /// </summary>
        /// <param name="filename">The path to the MCT Config file that is to be parsed.</param>
        /// <param name="regValues">Returned Dictionary with Keys composed of all known radio register 
        /// numbers and associated values listed in the supplied file</param>
        /// <returns>The type of radio whose data was parsed from the XML file</returns>
        public static string XMLToRadio(string filename, ref Dictionary<UInt16, UInt16 ?> regValues)
        {
            string ParseResult = "";
            XmlReaderSettings MyStreamSettings = new XmlReaderSettings();
            MyStreamSettings.CheckCharacters = true;
            MyStreamSettings.IgnoreWhitespace = true;

            using (XmlReader XMLFileStream = XmlReader.Create(filename, MyStreamSettings))
            {
                // Load throws on malformed XML or on characters that CheckCharacters rejects, so
                // such files raise an exception rather than return an empty string.
                XDocument XDoc = XDocument.Load(XMLFileStream);
                ParseResult = BeginParsingXML(XDoc.Root, ref regValues);
                XMLFileStream.Close();
            }

            return ParseResult;
        }

        // Parses the root XML element, checking for required child elements and maybe adding the resulting values
        // to the supplied Dictionary. Returns the Type element's Value if successful, an empty 
        // string if not.
        private static string BeginParsingXML(XElement rootElement, ref Dictionary<UInt16, UInt16 ?> regValues)
        {
            // This stays empty unless every structure check passes, and the caller relies on that
            // to detect a rejected file.
            string TypeContent = "";

            // 1. Make sure all elements we need to parse exist
            if (rootElement.HasElements &&                                          // root's not empty AND...
                   rootElement.Element(ElementTag) != null                          // we have our root element AND...
                )
            {
                // 2. Make sure root <mct_radio> has the required child elements and populate the regValues array
                XElement radioConfigElement = rootElement.Element(ElementTag);

                if (radioConfigElement.HasElements &&                               // our root element isn't empty AND...
                        radioConfigElement.Element(RadioTypeElement) != null &&     // we have our Type element AND...
                        radioConfigElement.Element(ConfigElement) != null &&        // we have our Config element AND...
                        radioConfigElement.Element(ConfigElement).HasElements       // the Config element has more elements
                    )
                {
                    // The type text is returned exactly as stored; an empty type element gives the
                    // same empty string as a failed parse.
                    TypeContent = radioConfigElement.Element(RadioTypeElement).Value;

                    // 3. Purge the supplied dictionary and register the radio configuration.  
                    regValues.Clear();
                    XElement radioConfigNode = radioConfigElement.Element(ConfigElement);
                    UInt16 regID = 0;
                    UInt16 regVal = 0;
                    foreach (XElement register in radioConfigNode.Elements())
                    {
                        if (register.HasAttributes &&                                               // the reg has attributes AND...
                              register.Attribute(RegisterIDAttribute) != null &&                    // the reg has an ID Attribute AND...
                              register.Value != null                                                // and the reg has a value
                           )
                        {
                            //otherwise, we hvae valid attribute...let's parse out the reg number
                            if (UInt16.TryParse(register.Attribute(RegisterIDAttribute).Value, out regID) &&
                                UInt16.TryParse(register.Value, RegValueFormatStyle, CultureInfo.InvariantCulture, out regVal)
                                )
                            {
                                // found 'em both...let's add it
                                regValues.Add(regID, regVal);
                            }

                            //reset for the next register
                            regID = 0;
                            regVal = 0;
                        }
                    }
                }
            }

            return TypeContent;
        }
    }   // class
}
