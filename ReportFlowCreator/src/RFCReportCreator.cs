/*
 * Holds a whole report, made up of cover-page strings, a header-suffix flag and a list of
 * top-level sections, and saves it to or loads it from an XML file. FileIO drives both directions.
 * Saving builds an XObjectElement tree through toXML, which asks each RFCReportSection to write
 * itself and its rows. Loading goes through fromXML, which rebuilds new sections from that tree.
 * GetSections returns the same list that toXML walks, so whatever callers put in it is what gets
 * saved.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml.Linq;
using System.Reflection;

namespace ReportFlowCreator
{
    public class RFCReportCreator
    {
        /// <summary>
        /// Starts empty and is cleared by fromXML, so any sections added before a load are
        /// discarded.
        /// </summary>
        private List<RFCReportSection> sections = new List<RFCReportSection>();

        // Cover-page Related Variables
        public String ProjectTitle = "";
        public String MainTitle = "";
        public String DateCreated = "";
        public String Author = "";
        public String CompanyName = "";
        public String CoverImageFilePath = "";
        public String CoverPageTitle = "";
        public String SoftwareNameAndVersion = "";
        public String FileName = "";
        /// <summary>
        /// Set only through SetProjectSummaryInfo. Neither this field nor FileName is among the
        /// items toXML writes.
        /// </summary>
        public String[] Comments;

        /// <summary>
        /// UseHeaderSuffix starts true here, every other cover field keeps its empty-string
        /// initializer, and Comments stays null.
        /// </summary>
        public RFCReportCreator(String cover_image_filepath, String cover_page_title)
        {
            CoverImageFilePath = cover_image_filepath;
            CoverPageTitle = cover_page_title;
            UseHeaderSuffix = true;
        }

        public void AddSection(RFCReportSection section)
        {
            sections.Add(section);
        }

        /// <summary>
        /// Copies the items into the report's own list, so later changes to section_list itself are
        /// not seen, although the section objects are shared.
        /// </summary>
        public void AddSectionRange(List<RFCReportSection> section_list)
        {
            sections.AddRange(section_list);
        }

        public void SetProjectSummaryInfo( String projectTitle, String dateCreated, String author, String companyName, String[] comments )
        {
            this.ProjectTitle = projectTitle;
            this.DateCreated = dateCreated;
            this.Author = author;
            this.CompanyName = companyName;
            this.Comments = comments;
        }

        public void SetFileName( String fileName )
        {
            this.FileName = fileName;
        }

        // Controls output in text, ex) "This is section 1"
        // Section 1 becomes "This is Section 1" when true
        public bool UseHeaderSuffix { get; set; }

        /// <summary>
        /// bRead picks load or save; the return value is true after a successful save or load.
        /// </summary>
        public bool FileIO(bool bRead, String fileName)
        {
            // Stays false on any path that does not finish: a read-only target, a failed write, or
            // on load a missing or unreadable file. Exceptions from opening the file, reading its
            // attributes or running fromXML are outside the try blocks and reach the caller.
            bool bPassed = false;
            String log;

            if (!bRead)
            {
                // Open makes the file when it is missing but leaves existing contents alone, so
                // nothing is emptied before the new report has been written.
                using (FileStream fs = Alphaleonis.Win32.Filesystem.File.Open(fileName, FileMode.OpenOrCreate, FileAccess.Read))
                {
                    fs.Close();
                    // File exists and it's not read-only, let's save to it.
                    if ((File.GetAttributes(fileName) & FileAttributes.ReadOnly) != FileAttributes.ReadOnly)
                    {
                        XDocumentWithMetadata xDoc = new XDocumentWithMetadata();
                        // The product version of the executing assembly's file goes into the
                        // document metadata alongside the content.
                        Assembly assembly = Assembly.GetExecutingAssembly();
                        FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(assembly.Location);
                        string VersionStr = fvi.ProductVersion;

                        xDoc.Metadata.Add("REPORT_ASSEMBLY_VERSION", VersionStr);

                        try
                        {
                            XObjectElement xDocObj = toXML(new XObjectElement("ReportCreator", typeof(RFCReportCreator)), xDoc);
                            // The report is written to fileName plus ".tmp" first and only then
                            // copied over fileName, so a failure while building or saving the XML
                            // leaves the existing file unchanged. Any exception in these steps
                            // makes the method return false.
                            string tempFileName = fileName + ".tmp";
                            xDoc.Save(tempFileName, xDocObj, out log);
                            File.Copy(tempFileName, fileName, true);
                            File.Delete(tempFileName);
                            bPassed = true;
                        }
                        catch
                        {
                            bPassed = false;
                        }
                    }
                }
            }
            else
            {
                if (File.Exists(fileName))
                {
                    XDocumentWithMetadata xDoc = new XDocumentWithMetadata();
                    // We wan't to support backwards compatability. 
                    // V. 1 makes use the much more formatted XObjectElement of an XDocumentWithMetadata
                    // V. 0 was just an XDocument...  So we take XObjectElement, look for "REPORT_METADATA" <d ( V.1 ), and if null, read the XDocument instead
                    XDocument xDocV0 = null;
                    XObjectElement xContentRoot = null;
                    try
                    {
                        // A null result with no exception sends the file through a second attempt
                        // as a plain XDocument. An exception from either attempt leaves both roots
                        // null and only fills log.
                        xContentRoot = xDoc.Load(fileName, out log); 
                        if( xContentRoot == null )
                        {
                            // Backwards compatability, try to read the file a different way
                            xDocV0 = XDocument.Load(fileName);
                        }
                    }
                    catch (Exception e)
                    {
                        log = String.Format("Could not read \"{0}\"\n\nSystem returned the following error:\n{1}", fileName, e.Message);
                    }

                    // This is the case when the file is empty...
                    if( xContentRoot != null || xDocV0 != null)
                    {
                        // When only the plain XDocument loaded, its root element holds the content.
                        fromXML(xContentRoot ?? new XObjectElement(xDocV0.Root), xDoc);
                        bPassed = true;
                    }
                }
            }

            return bPassed;
        }

        /// <summary>
        /// Writes the cover fields and UseHeaderSuffix as items, then adds one sections element
        /// whose rfc_section children are each filled in by that section's own toXML. xDoc is only
        /// passed down to those calls.
        /// </summary>
        public XObjectElement toXML(XObjectElement xParent, XDocumentWithMetadata xDoc)
        {
            xParent.Item("ProjectTitle", ProjectTitle);
            xParent.Item("MainTitle", MainTitle);
            xParent.Item("DateCreated", DateCreated);
            xParent.Item("Author", Author);
            xParent.Item("CompanyName", CompanyName);
            xParent.Item("CoverImageFilePath", CoverImageFilePath);
            xParent.Item("CoverPageTitle", CoverPageTitle);
            xParent.Item("SoftwareNameAndVersion", SoftwareNameAndVersion);
            xParent.Item("UseHeaderSuffix", UseHeaderSuffix);


            if (this.sections != null)
            {
                XObjectElement xSecs = new XObjectElement("sections", this.sections.GetType());
                foreach (RFCReportSection sec in this.sections)
                {
                    XObjectElement xSec = new XObjectElement("rfc_section", sec.GetType());
                    xSecs.Add(sec.toXML(xSec, xDoc));
                }
                xParent.Add(xSecs);
            }

            return xParent;
        }

        /// <summary>
        /// Each item is read with the current field value as the second argument. The section list
        /// is then emptied and rebuilt from every child element of sections, each read into a new
        /// RFCReportSection that starts from constructor defaults. A tree with no sections element
        /// leaves the list empty.
        /// </summary>
        public void fromXML(XObjectElement xParent, XDocumentWithMetadata xDoc)
        {
            this.ProjectTitle = xParent.Item("ProjectTitle", ProjectTitle);
            this.MainTitle = xParent.Item("MainTitle", MainTitle);
            this.DateCreated = xParent.Item("DateCreated", DateCreated);
            this.Author = xParent.Item("Author", Author);
            this.CompanyName = xParent.Item("CompanyName", CompanyName);
            this.CoverImageFilePath = xParent.Item("CoverImageFilePath", CoverImageFilePath);
            this.CoverPageTitle = xParent.Item("CoverPageTitle", CoverPageTitle);
            this.SoftwareNameAndVersion = xParent.Item("SoftwareNameAndVersion", SoftwareNameAndVersion);
            this.UseHeaderSuffix = xParent.Item("UseHeaderSuffix", UseHeaderSuffix);

            XObjectElement xmlSecs = xParent.ObjectElement("sections");
            if (sections != null)
            {
                this.sections.Clear();
            }
            if (xmlSecs != null)
            {
                foreach (XObjectElement item in xmlSecs.ObjectElements())
                {
                    if (this.sections == null)
                    {
                        this.sections = new List<RFCReportSection>();
                    }
                    RFCReportSection subSec = new RFCReportSection();
                    subSec.fromXML(item, xDoc);
                    this.sections.Add(subSec);
                }
            }
        }

        /// <summary>
        /// Returns the live list rather than a copy, so edits made through it change what toXML
        /// saves.
        /// </summary>
        public List<RFCReportSection> GetSections()
        {
            return this.sections;
        }
    }
}
