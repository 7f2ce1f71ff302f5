using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;

namespace LORRAVIA
{
    /// <summary>
    /// Holds one content element next to a key/value Metadata section, saved together under a root
    /// element named ROOT_TAG_NAME. Load gives back that content element and refills Metadata.
    /// </summary>
    public class XDocumentWithMetadata
    {
        public const string ROOT_TAG_NAME = "XDocumentWithMetadata";
        public const string METADATA_TAG_NAME = "Metadata";
        // Replace normal null by giving the string write into the file a  value
        // that isn't likely to be used
        public const string NULL_DATA = "NULL_{4E4F892B-E902-400B-9928-326F1F8D3D55}";

        public XDocumentWithMetadata()
        {
            Metadata = new Dictionary<string, string>();
            ArbitraryData = new Dictionary<string, object>();
        }

        public string FilePath { get; private set; }
        public Dictionary<string, string> Metadata { get; private set; }

        /// <summary>
        /// Adds only when the label is absent. An existing entry is kept and false is returned.
        /// Example: 2.5 with "F3" is stored as "2.500", with '.' as the decimal separator.
        /// </summary>
        public bool addVersionMetadata(string label, double version, string formatString="F3")
        {
            bool added = false;
            string dataString = version.ToString(formatString, CultureInfo.InvariantCulture);
            if (!Metadata.ContainsKey(label))
            {
                Metadata.Add(label, dataString);
                added = true;
            }
            return added;
        }

        public double getVersionMetadata(string label)
        {
            double retrieved = Double.NaN;
            if (Metadata.TryGetValue(label, out string value))
            {
                try
                {
                    if (!Double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out retrieved))
                    {
                        retrieved = Convert.ToDouble(value);
                    }
                }
                catch (Exception e)
                {
                    string m = e.Message;
                    retrieved = Double.NaN;
                }
            }
            return retrieved;
        }

        public Dictionary<string, object> ArbitraryData { get; private set; }

        /// <summary>
        /// Returns null when the file cannot be loaded (log then holds the message), when the root
        /// or the Metadata element is missing, when there is no content element, or when there is
        /// more than one. FilePath is set even when loading fails. Metadata entries are added to
        /// the existing dictionary, replacing entries of the same name.
        /// </summary>
        public XObjectElement Load(string filePath, out string log)
        {
            XObjectElement loadElementEntry = null;
            log = null;
            FilePath = filePath;
            try
            {
                InternalXDocument = XDocument.Load(filePath);
            }
            catch (Exception e)
            {
                InternalXDocument = null;
                log = e.Message;
            }
            if (InternalXDocument != null)
            {
                // Read in the metaREsult
                XObjectElement loadXML = loadRootObjectElement();
                if (loadXML != null)
                {
                    XObjectElement xoMetadata = loadXML.ObjectElement(XDocumentWithMetadata.METADATA_TAG_NAME);
                    if (xoMetadata != null)
                    {
                        // only load metadata if didn't issue an error... but should always exist
                        loadMetadata(xoMetadata);

                        // Continue loading
                        foreach (XObjectElement xoElement in loadXML.ObjectElements())
                        {
                            // Every child other than Metadata counts as content, so exactly one
                            // such child is accepted.
                            if (xoElement.Name.ToString() != METADATA_TAG_NAME)
                            {
                                // should be just one element
                                if (loadElementEntry == null)
                                {
                                    loadElementEntry = xoElement;
                                }
                                else
                                {
                                    // too many elements
                                    loadElementEntry = null;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return loadElementEntry;
        }
        /// <summary>
        /// Null when no document is loaded or the root name does not match ROOT_TAG_NAME.
        /// </summary>
        protected XObjectElement loadRootObjectElement()
        {
            XObjectElement xoRootElement = null;
            if (InternalXDocument != null)
            {
                XElement savedXMLRoot = InternalXDocument.Element(ROOT_TAG_NAME);
                if (savedXMLRoot != null)
                {
                    xoRootElement = new XObjectElement(savedXMLRoot);
                }
            }
            return xoRootElement;
        }
        /// <summary>
        /// Builds a fresh document on every call, with Metadata first and the content second, which
        /// is the layout Load expects. Only the file write is caught: on failure it returns false
        /// and log holds the message.
        /// </summary>
        public bool Save(string filePath, XObjectElement xoContent, out string log)
        {
            bool saved = false;
            log = null;
            FilePath = filePath;

            InternalXDocument = new XDocument();

            XObjectElement xoRoot = new XObjectElement(ROOT_TAG_NAME, typeof(XDocumentWithMetadata));

            XObjectElement xoMetaData = saveMetadata();
            xoRoot.Add(xoMetaData);
            xoRoot.Add(xoContent);
            InternalXDocument.Add(xoRoot);
            try
            {
                InternalXDocument.Save(filePath);
                saved = true;
            }
            catch (Exception e)
            {
                saved = false;
                log = e.Message;
            }
            return saved;
        }

        protected XDocument InternalXDocument { get; set; }

        /// <summary>
        /// A missing name or value reads as an empty string. A name that is already present,
        /// including one left from an earlier load into the same instance, takes the read value.
        /// </summary>
        protected void loadMetadata(XObjectElement xoMetadata)
        {
            foreach (XObjectElement xoMetaEntry in xoMetadata.ObjectElements())
            {
                string mname = xoMetaEntry.Item("MetadataName", "");
                string mval = xoMetaEntry.Item("MetadataValue", "");
                Metadata[mname] = mval;
            }
        }

        /// <summary>
        /// Each pair becomes a MetadataEntry with MetadataName and MetadataValue children. These
        /// names must match the ones loadMetadata reads.
        /// </summary>
        protected XObjectElement saveMetadata()
        {
            var xoMetadata = new XObjectElement(METADATA_TAG_NAME, typeof(Dictionary<string, string>));
            foreach (KeyValuePair<string, string> meta in Metadata)
            {
                XObjectElement xoMetaEntry = new XObjectElement("MetadataEntry", typeof(KeyValuePair<string, string>));
                XObjectElement xoMetaName = new XObjectElement("MetadataName", typeof(string), meta.Key);
                xoMetaEntry.Add(xoMetaName);
                XObjectElement xoMetaVal = new XObjectElement("MetadataValue", typeof(string), meta.Value);
                xoMetaEntry.Add(xoMetaVal);

                xoMetadata.Add(xoMetaEntry);
            }
            return xoMetadata;
        }

    }
}
