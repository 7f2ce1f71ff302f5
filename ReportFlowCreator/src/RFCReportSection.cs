/*
 * Models one report section as a node in a tree, holding a title, a level, layout flags, optional
 * column widths, a list of table rows and a list of child sections. The two lists and the widths
 * stay null until something is added or read, and the add methods create them on first use. toXML
 * writes the node and then recurses into each child under an rfc_section element. fromXML clears
 * whatever the node held and rebuilds the rows and children from the tree.
 */
using System;
using System.Collections.Generic;

namespace ReportFlowCreator
{
    public class RFCReportSection
    {
        /// <summary>
        /// Stored by file label through GetEnumFileLabel. With no explicit values, the members are
        /// numbered 0, 1 and 2 in order.
        /// </summary>
        public enum eBorderStyle
        {
            [DescriptionWithFileLabel("None", "None")] BORDER_STYLE_NONE,
            [DescriptionWithFileLabel("All", "All")] BORDER_STYLE_ALL,
            [DescriptionWithFileLabel("Outside", "Outside")] BORDER_STYLE_OUTSIDE,
        }

        public enum eSectionLevel
        {
            [DescriptionWithFileLabel("MainSection", "MainSection")] MAIN_SECTION,
            [DescriptionWithFileLabel("SubSection", "SubSection")] SUB_SECTION,
            [DescriptionWithFileLabel("UnderlinedSection", "UnderlinedSection")] UNDERLINED_SECTION,
            [DescriptionWithFileLabel("BoldTextSection", "BoldTextSection")] BOLD_TEXT_SECTION,
        }

        /// <summary>
        /// Returns the same fixed marker string on every call.
        /// </summary>
        public static String IMGPlaceholder
        {
            get
            {
                return "$$$IMG$$$";
            }
        }
        /// <summary>
        /// Every parameter is optional, so new RFCReportSection() gives an untitled main section
        /// with no border, font offset 0 and every flag off. fromXML creates child sections this
        /// way before reading into them.
        /// </summary>
        public RFCReportSection( 
            String title = "",
            eSectionLevel sec = eSectionLevel.MAIN_SECTION,
            eBorderStyle bStyle = eBorderStyle.BORDER_STYLE_NONE,
            bool bHasImage = false,
            int font_sizeOffset = 0,
            bool bMaxSize = false,
            bool bAlternateRowBackgroundColor = false,
            bool bHasPageBreak = false,
            bool bIgnoreIndent = false
            )
        {
            this.Title = title;
            this.sectionLevel = sec;

            this.dataRows = null;
            this.childSections = null;

            this.borderStyle = bStyle;
            this.column_percent_widths = null;

            this.hasImage = bHasImage;
            this.fontSizeOffset = font_sizeOffset;
            this.maximizeSize = bMaxSize;
            this.alternateRowBackgroundColor = bAlternateRowBackgroundColor;
            this.postPageBreak = bHasPageBreak;
            this.ignoreIndent = bIgnoreIndent;
        }

        /// <summary>
        /// Rows are kept in the order they were added, which is the order toXML writes them, and
        /// nothing prevents the same row object from being added twice.
        /// </summary>
        public void addDataRow( RFCInfoTableRow row )
        {
            if( this.dataRows == null)
            {
                this.dataRows = new List<RFCInfoTableRow>();
            }
            this.dataRows.Add(row);
        }

        public void addSection( RFCReportSection new_section )
        {
            if( this.childSections == null )
            {
                this.childSections = new List<RFCReportSection>();
            }
            this.childSections.Add(new_section);
        }

        /// <summary>
        /// Keeps the caller's list itself rather than a copy, so the caller's later edits and the
        /// Clear in fromXML both act on that same list.
        /// </summary>
        public void SetColumnPercentageWidths( List<int> percent_widths)
        {
            this.column_percent_widths = percent_widths;
        }

        /// <summary>
        /// Writes the scalar settings first, with sectionLevel and borderStyle as file labels. Then
        /// it writes the column_percent_widths, dataRows and childSections elements, each only when
        /// its list is non-null, so an empty list still produces an empty element. Children are
        /// written by calling their own toXML, so the child graph must contain no cycles.
        /// </summary>
        public XObjectElement toXML(XObjectElement xParent, XDocumentWithMetadata xDoc)
        {
            xParent.Item("Title", Title);
            xParent.Item("sectionLevel", EnumViewConverter.GetEnumFileLabel(this.sectionLevel));
            xParent.Item("hasImage", this.hasImage);
            xParent.Item("maximizeSize", this.maximizeSize);
            xParent.Item("alternateRowBackgroundColor", this.alternateRowBackgroundColor);
            xParent.Item("postPageBreak", this.postPageBreak);
            xParent.Item("ignoreIndent", this.ignoreIndent);
            xParent.Item("fontSizeOffset", this.fontSizeOffset);
            xParent.Item("borderStyle", EnumViewConverter.GetEnumFileLabel(this.borderStyle));

            if( this.column_percent_widths != null)
            {
                XObjectElement xPWidths = new XObjectElement("column_percent_widths", typeof(List<>));
                foreach (int objWidth in this.column_percent_widths)
                {
                    xPWidths.Item("width", objWidth);
                }
                xParent.Add(xPWidths);
            }

            if( this.dataRows != null)
            {
                XObjectElement xRows = new XObjectElement("dataRows", this.dataRows.GetType());
                foreach (RFCInfoTableRow row in this.dataRows)
                {
                    XObjectElement xRow = new XObjectElement("row", row.GetType());
                    xRows.Add(row.toXML(xRow, xDoc));
                }
                xParent.Add(xRows);
            }

            if (this.childSections != null)
            {
                XObjectElement xSubSecs = new XObjectElement("childSections", this.childSections.GetType());
                foreach (RFCReportSection subSec in this.childSections)
                {
                    XObjectElement xSubSec = new XObjectElement("rfc_section", subSec.GetType());
                    xSubSecs.Add(subSec.toXML(xSubSec, xDoc));
                }
                xParent.Add(xSubSecs);
            }

            return xParent;
        }

        /// <summary>
        /// Scalars are read with the current values as second arguments. Each list is cleared if it
        /// exists and is then filled from the children of its matching element. A list is created
        /// only when its first child is found, so a list that was null stays null when the element
        /// is missing or empty, while a list that already existed ends up empty.
        /// </summary>
        public void fromXML(XObjectElement xParent, XDocumentWithMetadata xDoc)
        {
            Title = xParent.Item("Title", Title);
            this.sectionLevel = (eSectionLevel)xParent.Item("sectionLevel", this.sectionLevel);
            this.hasImage = xParent.Item("hasImage", this.hasImage);
            this.maximizeSize = xParent.Item("maximizeSize", this.maximizeSize);
            this.alternateRowBackgroundColor = xParent.Item("alternateRowBackgroundColor", this.alternateRowBackgroundColor);
            this.ignoreIndent = xParent.Item("ignoreIndent", this.ignoreIndent);
            this.postPageBreak = xParent.Item("postPageBreak", this.postPageBreak);
            this.fontSizeOffset = xParent.Item("fontSizeOffset", this.fontSizeOffset);
            this.borderStyle = (eBorderStyle)xParent.Item("borderStyle", this.borderStyle);

            if (this.column_percent_widths != null)
            {
                this.column_percent_widths.Clear();
            }
            XObjectElement xmlColPWidths = xParent.ObjectElement("column_percent_widths");
            if (xmlColPWidths != null)
            {
                foreach (XObjectElement item in xmlColPWidths.ObjectElements())
                {
                    if (this.column_percent_widths == null)
                    {
                        this.column_percent_widths = new List<int>();
                    }
                    // A width that does not parse as an int is stored as -1, so "50" gives 50 and
                    // "50%" gives -1.
                    int width = int.TryParse(item.Value, out int value) ? value : -1;
                    this.column_percent_widths.Add(width);
                }
            }

            if (this.dataRows != null )
            {
                this.dataRows.Clear();
            }
            XObjectElement xmlData = xParent.ObjectElement("dataRows");
            if (xmlData != null)
            {
                foreach (XObjectElement item in xmlData.ObjectElements())
                {
                    if (this.dataRows == null)
                    {
                        this.dataRows = new List<RFCInfoTableRow>();
                    }

                    // Each row starts from its init defaults before its items are read.
                    RFCInfoTableRow row = new RFCInfoTableRow();
                    row.fromXML(item, xDoc);
                    this.dataRows.Add(row);
                }
            }

            if (this.childSections != null)
            {
                this.childSections.Clear();
            }
            XObjectElement xmlSubSecs = xParent.ObjectElement("childSections");
            if (xmlSubSecs != null)
            {
                foreach (XObjectElement item in xmlSubSecs.ObjectElements())
                {
                    if (this.childSections == null)
                    {
                        this.childSections = new List<RFCReportSection>();
                    }
                    // Recurses with a default-constructed section, so the depth of nesting in the
                    // file sets the depth of recursion.
                    RFCReportSection subSec = new RFCReportSection();
                    subSec.fromXML(item, xDoc);
                    this.childSections.Add(subSec);
                }
            }
        }

        /// <summary>
        /// Public setters let callers replace these lists or set them to null directly, and toXML
        /// and fromXML only check them for null.
        /// </summary>
        public String Title { get; set; }
        public eSectionLevel sectionLevel { get; set; }
        public bool hasImage { get; set; }
        public bool maximizeSize { get; set; }
        public bool alternateRowBackgroundColor { get; set; }
        public bool ignoreIndent { get; set; }
        public bool postPageBreak { get; set; }
        public int fontSizeOffset { get; set; }
        public eBorderStyle borderStyle { get; set; }
        public List<RFCInfoTableRow> dataRows { get; set; }
        public List<RFCReportSection> childSections { get; set; }
        public List<int> column_percent_widths { get; set; }
    }
}
