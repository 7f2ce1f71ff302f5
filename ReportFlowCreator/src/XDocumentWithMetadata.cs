using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using Alphaleonis.Win32.Filesystem;

namespace ReportFlowCreator
{
    /// <summary>
    /// Wraps a saved document in a root element holding a Metadata block followed by exactly one
    /// content element.
    /// </summary>
    public class XDocumentWithMetadata
    {
        public const String ROOT_TAG_NAME = "XDocumentWithMetadata";
        public const String METADATA_TAG_NAME = "Metadata";

        public const String NULL_DATA = "NULL_{4E4F892B-E902-400B-9928-326F1F8D3D55}";


        public XDocumentWithMetadata()
        {
            Metadata = new Dictionary<String, String>();
            ArbitraryData = new Dictionary<String, object>();
        }

        public string FilePath { get; private set; }

        public Dictionary<String, String> Metadata { get; private set; }

        /// <summary>
        /// Adds nothing and returns false when the label already exists, so the first version
        /// stored wins.
        /// </summary>
        public bool addVersionMetadata(String label, double version, String formatString = "F3")
        {
            bool bAdded = false;

            String version_string = version.ToString(formatString, CultureInfo.InvariantCulture);
            if (!Metadata.ContainsKey(label))
            {
                Metadata.Add(label, version_string);
                bAdded = true;
            }

            return bAdded;
        }

        /// <summary>
        /// Gives NaN when the label is missing or its text is not a number, so callers must test
        /// with double.IsNaN.
        /// </summary>
        public double getVersionMetadata(String label)
        {
            double metadata_value = Double.NaN;

            String versionString;
            if (Metadata.TryGetValue(label, out versionString))
            {
                try
                {
                    if (!Double.TryParse(versionString, NumberStyles.Float, CultureInfo.InvariantCulture, out metadata_value))
                    {
                        metadata_value = Convert.ToDouble(versionString);
                    }
                }
                catch (Exception e)
                {
                    String msg = e.Message;
                    metadata_value = Double.NaN;
                }
            }

            return metadata_value;
        }

        public Dictionary<String, object> ArbitraryData { get; private set; }

        /// <summary>
        /// Returns null on unreadable XML, a missing root, a missing Metadata block, or more than
        /// one content element; log is only set for the read error.
        /// </summary>
        public XObjectElement Load(string filePath, out string log)
        {
            XObjectElement retValue = null;
            log = null;

            this.FilePath = filePath;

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
                XObjectElement xRootElement = loadRootObjectElement();

                if (xRootElement != null)
                {
                    XObjectElement xMetadata = xRootElement.ObjectElement(METADATA_TAG_NAME);
                    if (xMetadata != null)
                    {
                        loadMetadata(xMetadata);
                        System.Collections.Generic.IEnumerable<XObjectElement> xIEnum = xRootElement.ObjectElements();

                        foreach (XObjectElement xData in xIEnum)
                        {
                            if (xData.Name.ToString() != METADATA_TAG_NAME)
                            {
                                if (retValue == null)
                                {
                                    retValue = xData;
                                }
                                else
                                {
                                    System.Diagnostics.Debug.Fail("Should be exactly one element after metadata");
                                    retValue = null;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return retValue;
        }

        protected XObjectElement loadRootObjectElement()
        {
            XObjectElement retValue = null;
            if (InternalXDocument != null)
            {
                XElement xRoot = InternalXDocument.Element(ROOT_TAG_NAME);
                if (xRoot != null)
                {
                    retValue = new XObjectElement(xRoot);
                }
            }
            return retValue;
        }

        public bool Save(string filePath, XObjectElement xoContent, out string log)
        {
            bool bRetVal = false;
            log = null;

            FilePath = filePath;

            // Each save builds a fresh document, so nothing from an earlier load or save carries
            // over.
            InternalXDocument = new XDocument();

            XObjectElement ele = new XObjectElement(ROOT_TAG_NAME, typeof(XDocumentWithMetadata));
            XObjectElement xMetadata = saveMetadata();
            ele.Add(xMetadata);
            ele.Add(xoContent);

            InternalXDocument.Add(ele);

            try
            {
                InternalXDocument.Save(filePath);
                bRetVal = true;
            }
            catch (Exception e)
            {
                bRetVal = false;
                log = e.Message;
            }

            return bRetVal;
        }

        protected XDocument InternalXDocument { get; set; }

        protected void loadMetadata(XObjectElement xoMetadata)
        {
            // Load VersionedXDoc Metadata
            foreach (XObjectElement element in xoMetadata.ObjectElements())
            {
                String MetadataName = element.Item("MetadataName", "");
                String MetadataValue = element.Item("MetadataValue", "");
                // A name already present, from the file or an earlier load, takes the read value.
                Metadata[MetadataName] = MetadataValue;
            }
        }

        protected XObjectElement saveMetadata()
        {
            XObjectElement xoMetadata = new XObjectElement(METADATA_TAG_NAME, typeof(Dictionary<String, String>));

            foreach (KeyValuePair<String, String> pair in this.Metadata)
            {
                XObjectElement xoKvpair = new XObjectElement("MetadataEntry", typeof(KeyValuePair<String, String>));

                XObjectElement xoKey = new XObjectElement("MetadataName", typeof(string), pair.Key);
                xoKvpair.Add(xoKey);

                XObjectElement xoValue = new XObjectElement("MetadataValue", typeof(string), pair.Value);
                xoKvpair.Add(xoValue);

                xoMetadata.Add(xoKvpair);
            }

            return xoMetadata;
        }

    }
}
