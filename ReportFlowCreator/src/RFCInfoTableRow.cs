/*
 * Represents one row of a report table, holding a row kind, its strings, and optional centering,
 * header, color and image settings, and converts it to and from XObjectElement trees. Every row
 * starts from the defaults set in init, and then the constructors and the static add helpers set
 * the kind and the data. toXML writes the kind by file label and writes each other setting only
 * when it differs from its default, while fromXML passes the current values along when reading
 * each item. RFCReportSection keeps lists of these rows and calls both methods for each one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;

namespace ReportFlowCreator
{
    public class RFCInfoTableRow
    {
        /// <summary>
        /// toXML writes each kind's file label, so renaming a label changes the saved output. The
        /// numeric values, with DATA_ROW at 0 and the rest counting up in order, matter to
        /// GetEnumValueFromFileLabel only for purely numeric labels, but inserting a member shifts
        /// every later value.
        /// </summary>
        public enum eRowType
        {
            // Regular data rows are labeled over              [ Left Side Header ]
            [DescriptionWithFileLabel("DataRow", "DataRow")] DATA_ROW = 0,
            [DescriptionWithFileLabel("DataNoHeaderRow", "DataNoHeaderRow")] DATA_ROW_NO_HEADER,
            [DescriptionWithFileLabel("DataCenteredRow", "DataCenteredRow")] DATA_ROW_CENTERED,
            [DescriptionWithFileLabel("DataIndexRow", "DataIndexRow")] DATA_ROW_INDEX,

            // Where "data" is the title (left side not exposed)
            [DescriptionWithFileLabel("DataTitleRow", "DataTitleRow")] DATA_TITLE,
            [DescriptionWithFileLabel("DataTitleLeftRow", "DataTitleLeftRow")] DATA_TITLE_LEFT,

            // Where "data" is the description (left side not exposed)
            [DescriptionWithFileLabel("DataDescRow", "DataDescRow")] DESC_ROW,
            [DescriptionWithFileLabel("DataDescNoHeaderRow", "DataDescNoHeaderRow")] DESC_ROW_NO_HEADER,

            // Where "data" is colored in specific manner dependent on "importance" level
            [DescriptionWithFileLabel("DataColorRow", "DataColorRow")] COLOR_ROW,
            [DescriptionWithFileLabel("DataColorNoHeaderRow", "DataColorNoHeaderRow")] COLOR_ROW_NO_HEADER,

            // Where "data" is a title and a header is not displayed
            [DescriptionWithFileLabel("DataTitleHeaderRow", "DataTitleHeaderRow")] TITLE_HEADER,
            [DescriptionWithFileLabel("DataSubHeaderRow", "DataSubHeaderRow")] SUB_HEADER,
            [DescriptionWithFileLabel("DataMultipleHeaderRow", "DataMultipleHeaderRow")] MULTIPLE_HEADER,
            [DescriptionWithFileLabel("DataCoverPageRow", "DataCoverPageRow")] COVER_PAGE,

            // Where "data" has an image to it
            [DescriptionWithFileLabel("DataImageRow", "DataImageRow")] IMAGE_ROW,
            [DescriptionWithFileLabel("DataImageHeaderRow", "DataImageHeaderRow")] IMAGE_HEADER_ROW,
        }

        public eRowType rowType;
        public Color data_color { get; set; }
        public bool hasCenteredText;
        public bool hasDataHeader;
        public int image_width { get; set; }
        public int image_height { get; set; }
        public String image_filename { get; set; }

        /// <summary>
        /// Cell strings in order. The field is null after init, after the parameterless constructor
        /// and after the numeric constructor with no numbers; after fromXML it is never null,
        /// though it may be an empty array.
        /// </summary>
        public String[] data;

        /// <summary>
        /// init uses these instance defaults, and toXML uses them to decide which settings to leave
        /// out, so a width or height of -1 is never written.
        /// </summary>
        private Color DEFAULT_COLOR = Color.White;
        private int DEFAULT_WIDTH_HEIGHT = -1;
        private bool DEFAULT_HAS_CENTERED_TEXT = false;
        private bool DEFAULT_HAS_DATA_HEADER = true;

        public RFCInfoTableRow()
        {
            init();
        }

        private void init()
        {
            this.rowType = eRowType.DATA_ROW;
            this.data = null;
            this.data_color = DEFAULT_COLOR;
            this.image_width = this.image_height = DEFAULT_WIDTH_HEIGHT;
            this.hasCenteredText = DEFAULT_HAS_CENTERED_TEXT;
            this.hasDataHeader = DEFAULT_HAS_DATA_HEADER;
            this.image_filename = String.Empty;
        }

        /// <summary>
        /// A caller that passes an existing array, rather than separate strings, shares that array
        /// with the row, so later changes to the array show in data.
        /// </summary>
        public RFCInfoTableRow(eRowType type, params String[] in_data)
        {
            init();

            this.rowType = type;
            this.data = in_data;
        }

        /// <summary>
        /// Formats each number with String.Format under the current culture, so 1.5 becomes "1.5"
        /// or "1,5" depending on that culture. data_as_double also parses under the current
        /// culture, so the values round-trip only when both calls run under the same culture.
        /// </summary>
        public RFCInfoTableRow(eRowType type, params double[] in_data)
        {
            init();

            this.rowType = type;

            // "None" data
            if (in_data.Length == 0)
            {
                // Do nothing..
            }
            else
            {
                this.data = new string[in_data.Length];
                for (int i = 0; i < in_data.Length; ++i)
                {
                    double some = in_data[i];
                    this.data[i] = String.Format("{0}", in_data[i]);
                }
            }
        }

        public static RFCInfoTableRow addDescriptionRow(params string[] in_data)
        {
            RFCInfoTableRow tableRow = new RFCInfoTableRow(eRowType.DESC_ROW, in_data);
            return tableRow;
        }

        public static RFCInfoTableRow addDataRow(params string[] in_data)
        {
            RFCInfoTableRow tableRow = new RFCInfoTableRow(eRowType.DATA_ROW, in_data);
            return tableRow;
        }

        public static RFCInfoTableRow addColorRow(Color color, params string[] in_data)
        {
            RFCInfoTableRow tableRow = new RFCInfoTableRow(eRowType.COLOR_ROW, in_data);
            tableRow.data_color = color;
            return tableRow;
        }

        /// <summary>
        /// Returns true for every kind except the six title and header kinds listed, so COVER_PAGE,
        /// IMAGE_ROW and the description and color kinds all count as regular.
        /// </summary>
        public static bool isRegularDataRow(eRowType type)
        {
            switch(type)
            {
                case eRowType.DATA_TITLE:
                case eRowType.DATA_TITLE_LEFT:
                case eRowType.TITLE_HEADER:
                case eRowType.SUB_HEADER:
                case eRowType.MULTIPLE_HEADER:
                case eRowType.IMAGE_HEADER_ROW:
                    return false;
                default:
                    break;
            }

            return true;
        }

        /// <summary>
        /// Each item is requested with the current field value as the second argument, which for a
        /// new row is the init default. The data list takes each child element's Value in order.
        /// </summary>
        public void fromXML(XObjectElement xParent, XDocumentWithMetadata xDoc)
        {
            this.rowType = (eRowType)xParent.Item("rowType", this.rowType);
            this.hasCenteredText = xParent.Item("hasCenteredText", this.hasCenteredText);
            this.hasDataHeader = xParent.Item("hasDataHeader", this.hasDataHeader);


            this.image_filename = xParent.Item("image_filename", this.image_filename);
            this.image_width = xParent.Item("image_width", this.image_width);
            this.image_height = xParent.Item("image_height", this.image_height);

            byte r = xParent.Item("R", this.data_color.R);
            byte g = xParent.Item("G", this.data_color.G);
            byte b = xParent.Item("B", this.data_color.B);
            // FromArgb with three components sets alpha to 255 and yields an unnamed color.
            // System.Drawing does not count such a color as equal to Color.White even when the RGB
            // values match, so toXML writes R, G and B for a row read back as white.
            this.data_color = Color.FromArgb(r, g, b);


            List<String> data = new List<String>();
            XObjectElement xData = xParent.ObjectElement("data");
            if (xData != null)
            {
                String sData = String.Empty;
                foreach (XObjectElement item in xData.ObjectElements())
                {
                    sData = item.Value;
                    data.Add(sData);
                }
            }

            this.data = data.ToArray();
        }

        /// <summary>
        /// rowType is always written by its file label, and the other settings only when they
        /// differ from their defaults. A row with default settings and null data therefore produces
        /// only rowType.
        /// </summary>
        public XObjectElement toXML(XObjectElement xParent, XDocumentWithMetadata xDoc)
        {
            xParent.Item("rowType", EnumViewConverter.GetEnumFileLabel(this.rowType));

            if (this.hasCenteredText != this.DEFAULT_HAS_CENTERED_TEXT)
            {
                xParent.Item("hasCenteredText", this.hasCenteredText);
            }

            if (this.hasDataHeader != this.DEFAULT_HAS_DATA_HEADER)
            {
                xParent.Item("hasDataHeader", this.hasDataHeader);
            }

            if (!String.IsNullOrWhiteSpace(this.image_filename))
            {
                xParent.Item("image_filename", this.image_filename);
            }

            if (this.image_width != this.DEFAULT_WIDTH_HEIGHT)
            {
                xParent.Item("image_width", this.image_width);
            }

            if (this.image_height != this.DEFAULT_WIDTH_HEIGHT)
            {
                xParent.Item("image_height", this.image_height);
            }

            if (this.data_color != this.DEFAULT_COLOR)
            {
                xParent.Item("R", this.data_color.R);
                xParent.Item("G", this.data_color.G);
                xParent.Item("B", this.data_color.B);
            }

            if( this.data != null )
            {
                // Each string becomes a data_string item under a single data element, in array
                // order, which is the order fromXML reads them back.
                XObjectElement xData = new XObjectElement("data", this.data.GetType());
                foreach (String item in this.data)
                {
                    xData.Item("data_string", item);
                }
                xParent.Add(xData);
            }

            return xParent;
        }

        /// <summary>
        /// Parses each string under the current culture, and any string that fails to parse,
        /// including null, becomes 0.0, so ["2", "x"] gives [2.0, 0.0]. Returns null when data is
        /// null.
        /// </summary>
        public double[] data_as_double()
        {
            if( this.data != null)
            {
                double[] double_data = new double[this.data.Length];

                for (int i = 0; i < this.data.Length; ++i)
                {
                    try
                    {
                        double_data[i] = double.Parse(this.data[i]);
                    }
                    catch (Exception e)
                    {
                        Debug.Assert(false);
                        double_data[i] = 0.0;
                    }
                }

                return double_data;
            }

            return null;
        }
    }
}
