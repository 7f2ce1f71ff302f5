/*
 * Builds an HTML report in the StringBuilder sb and, alongside it, a plain-text copy in
 * sb_clipboard with tags stripped, tab-separated cells and CRLF line ends. Callers first register
 * font attributes per level key and table colours; InsertTitle, StartSection and AddToList read
 * keys -1, 1, 4 and 5. They then call Start, which writes the CSS from those settings, append
 * content with StartSection, AddToList, StartTable, InsertRowIntoTable and FinishTable in document
 * order, and call Finish to close the body and Write to save sb to m_strInfoFileName. Tables write
 * numbered colspan placeholder tokens that FinishTable replaces once the widest row is known.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

namespace LORRAVIA
{
    public class InfoFile
    {
        #region constructor
        public InfoFile()
        {
            // The file name starts empty, so it must be assigned before Write is called;
            // ConvertPlainTextToHTML sets it, and it is otherwise a public field.
            m_strInfoFileName = "";
            pickedFontSize = FontSizeType.FONT_SIZE_NORMAL;
            fontName = "Tahoma";
            bgColor = "white";
            sb = new StringBuilder();
            sb_clipboard = new StringBuilder();
            m_lastLevel = 0;
            rightAfterHeader = false;
            // AddToList splits each item at the first occurrence of this separator to colour the
            // header part and the value part differently.
            DATA_HEADER_VALUE_SEPERATOR = ":";
            m_table_inner_borders_global = eInfoFileTableInnerborders.TABLE_INNER_BORDERS_NONE;
            m_table_inner_borders_current = eInfoFileTableInnerborders.TABLE_INNER_BORDERS_NONE;
            m_temp_max_table_cols = 1;
            // Starts empty, so SetFontAttributes must register every key that Color, StartSection,
            // InsertTitle or AddToList will look up; indexing a missing key throws
            // KeyNotFoundException.
            m_font_attr = new Dictionary<int, font_attr>();
            m_arColSpanTags = new List<string>();
            // Builds six tokens, COLSPAN1 to COLSPAN6, where the token at index i marks the
            // colspan of a row's last cell when that cell sits in column i; FinishTable swaps
            // token i for the table width minus i.
            for (int i = 0; i < 6; i++)
            {
                m_arColSpanTags.Add(string.Format("$$$COLSPAN{0}_REPLACE$$$", i + 1));
            }
        }

        #endregion
        #region publics

        /// <summary>
        /// Saves only the HTML builder, not the clipboard text; the method returns true whenever
        /// WriteAllText does not throw, and any I/O exception reaches the caller.
        /// </summary>
        public bool Write()
        {
            Alphaleonis.Win32.Filesystem.File.WriteAllText(m_strInfoFileName, sb.ToString());
            return true;
        }

        /// <summary>
        /// make '&lt;' and '&gt;' to be actual symbols not the funky thing where it draws lower than and greater than
        /// </summary>
        /// <param name="originalFontSize"></param>
        /// <returns></returns>
        public static int FactorFontSize(FontSizeType originalFontSize)
        {
            //these editted sizes make the '<' and '>' to be actual symbols not the funky thing where it draws lower than and greeater than, with no lines to sparate the top from the bottom
            int size = 0;
            // Steps of 4 from 8 to 32, halved at the end, give a point size, e.g. FONT_SIZE_NORMAL
            // gives 20 and then 10, FONT_SIZE_LARGEST gives 32 and then 16; a value outside the
            // seven members leaves 0.
            switch (originalFontSize)
            {
                case FontSizeType.FONT_SIZE_SMALLEST:
                    size = 8;
                    break;
                case FontSizeType.FONT_SIZE_SMALLER:
                    size = 12;
                    break;
                case FontSizeType.FONT_SIZE_SMALL:
                    size = 16;
                    break;
                case FontSizeType.FONT_SIZE_NORMAL:
                    size = 20;
                    break;
                case FontSizeType.FONT_SIZE_LARGE:
                    size = 24;
                    break;
                case FontSizeType.FONT_SIZE_LARGER:
                    size = 28;
                    break;
                case FontSizeType.FONT_SIZE_LARGEST:
                    size = 32;
                    break;
            }

            size = size / 2;

            return size;
        }

        /// <summary>
        /// convert plain text output to the .htm file
        /// </summary>
        /// <param name="filename_to_write"></param>
        /// <param name="text_to_convert"></param>
        /// <returns></returns>
        public void ConvertPlainTextToHTML(String filename_to_write, String text_to_convert)
        {
            // Dictionary.Add throws on a key that already exists, so this method can run only once
            // per instance and only if keys -1, 1, 4 and 5 were not already set.
            SetFontAttributes(-1, true, false, false, System.Drawing.Color.Black);
            SetFontAttributes(1, true, false, false, System.Drawing.Color.Black);
            SetFontAttributes(4, true, true, false, System.Drawing.Color.Black);
            SetFontAttributes(5, true, true, false, System.Drawing.Color.Black);
            fontName = "Arial";
            pickedFontSize = FontSizeType.FONT_SIZE_NORMAL;
            // Colours are stored before Start because Start copies them into the CSS; here header
            // text, cell text and header background are black, cell background white, and tables
            // default to TABLE_INNER_BORDERS_NONE.
            SetTableAttributes(System.Drawing.Color.Black, System.Drawing.Color.Black, System.Drawing.Color.Black, System.Drawing.Color.White, System.Drawing.Color.AliceBlue, eInfoFileTableInnerborders.TABLE_INNER_BORDERS_NONE);
            Start();

            // Each line before a newline is appended with "<br>", a line containing twenty '='
            // becomes a horizontal rule, and a blank line becomes "<p>"; e.g. "a\n\nb" yields
            // "a<br>", then "\n<p>", then "b".
            int index = text_to_convert.IndexOf("\n");

            while (index != -1)
            {
                String temp = text_to_convert.Substring(0, index);

                if (temp == "\n")
                {
                    sb.Append(temp + "<p>");
                }
                else if (temp.Contains("===================="))
                {
                    sb.Append("<hr />\n");
                }
                else
                {
                    sb.Append(temp + "<br>");
                }
                int len = text_to_convert.Length;
                // After a normal line the newline is skipped with index + 1; after a blank-line
                // chunk, temp is the newline itself and index is already 1, so Substring(index)
                // drops exactly that newline.
                text_to_convert = text_to_convert.Substring(temp == "\n" ? index : index + 1);
                index = text_to_convert.IndexOf("\n");
                // A remaining text that starts with a newline would give an empty chunk; bumping
                // the index to 1 makes the next chunk the single newline so the blank-line branch
                // at the top catches it.
                if (index == 0)
                {
                    index = 1;
                }
            }

            // Whatever follows the last newline, or the whole text when it contains none, is
            // appended without a trailing break.
            sb.Append(text_to_convert);

            Finish();
            // The name is stored only after the HTML is built; Write must still be called to save
            // it.
            m_strInfoFileName = filename_to_write;
        }

        /// <summary>
        /// add beginning of file, indicating where your header/css stuff is
        /// </summary>
        public void Start()
        {
            // normalFontSize is computed only here and stays 0 before Start, so GetFontSize,
            // StartSection and InsertTitle give sizes relative to 0 if called earlier; changing
            // pickedFontSize after Start has no effect.
            normalFontSize = FactorFontSize(pickedFontSize);

            sb.Append("<head> <META http-equiv=\"Pragma\" content=\"no-cache\"> <style type=\"text/css\">");
            // Doubled braces in a String.Format pattern produce literal braces, e.g. with the
            // defaults this gives "body {background-color: white; font-family: "Tahoma";
            // font-size: 10pt}".
            String data_string = String.Format("body {{background-color: {0}; font-family: \"{1}\"; font-size: {2}pt}}\n", bgColor, fontName, normalFontSize);
            sb.Append(data_string);
            data_string = String.Format("table {{ page-break-inside: avoid; background-color: {0}; font-family: \"{1}\"; font-size: {2}pt; border-style: solid; border-color: black; border-width: 1px }}\n", bgColor, fontName, normalFontSize);
            sb.Append(data_string);

            // These lines are concatenated rather than passed to String.Format, so they use single
            // braces, unlike the formatted lines above.
            sb.Append("th { text-align: center; background-color: " + thBackColor + "; color: " + thFontColor + "; font-weight: bold; padding-left: 0.1cm; padding-right: 0.1cm }\n");
            sb.Append("th.left { text-align: left; background-color: " + thBackColor + "; color: " + thFontColor + "; font-weight: bold; padding-left: 0.1cm; padding-right: 0.1cm }\n");
            // Side-header cells use the header text colour on the ordinary cell background, so
            // they stand out from data cells without a header fill.
            sb.Append("td.regcellheader { text-align: left; color: " + thFontColor + "; background-color: " + tdBackColor + "; padding-left: 0.1cm; padding-right: 0.1cm }\n");
            sb.Append("td.regcell { text-align: left; color: " + tdFontColor + "; background-color: " + tdBackColor + "; padding-left: 0.1cm; padding-right: 0.1cm }\n");
            sb.Append("td.numcell { text-align: right; color: " + tdFontColor + "; background-color: " + tdBackColor + "; padding-left: 0.1cm; padding-right: 0.1cm }\n");

            // Class "nob" is chosen for tables drawn without borders, by StartTable(string) and by
            // TABLE_INNER_OUTER_BORDERS_NONE.
            data_string = String.Format("table.nob {{ page-break-inside: avoid; background-color: {0}; font-family: \"{1}\"; font-size: {2}pt; border-style: none; border-color: white; border-width: 1px }}\n", bgColor, fontName, normalFontSize);
            sb.Append(data_string);

            // Class "wb" and the wb cell classes below give collapsed one-pixel borders around
            // every cell; they are chosen only for TABLE_INNER_BORDERS_DRAW.
            data_string = String.Format("table.wb {{ page-break-inside: avoid; background-color: {0}; font-family: \"{1}\"; font-size: {2}pt; border-color: black; border-style: solid; border-width: 1px; border-collapse: collapse }}\n", bgColor, fontName, normalFontSize);
            sb.Append(data_string);
            sb.Append("th.wb { text-align: center; background-color: " + thBackColor + "; color: " + thFontColor + "; font-weight: bold; border-color: black; border-style: solid; border-width: 1px; padding-left: 0.1cm; padding-right: 0.1cm }\n");
            sb.Append("td.wbregcell { text-align: left; color: " + tdFontColor + "; background-color: " + tdBackColor + "; border-color: black; border-style: solid; border-width: 1px; padding-left: 0.1cm; padding-right: 0.1cm }\n");
            sb.Append("td.wbnumcell { text-align: right; color: " + tdFontColor + "; background-color: " + tdBackColor + "; border-color: black; border-style: solid; border-width: 1px; padding-left: 0.1cm; padding-right: 0.1cm }\n");
            sb.Append("</style>");

            sb.Append("</head><html><body>");
        }

        public void Finish()
        {
            // Closes the document, so nothing appended after this call lands inside the body.
            sb.Append("</font></body></html>\n");
        }

        /// <summary>
        /// this is used when setting up things like "outputs for variables" for the agent and html commands
        /// </summary>
        /// <param name="text"></param>
        public void AddToList(string text, bool ignore_validation)
        {
            // Validation escapes any markup in the item except sup, b and br tags; passing true
            // lets callers insert their own HTML.
            if (ignore_validation is not true)
            {
                text = ValidateString(text);
            }
            // Only the first separator splits the item; the header part gets key 4's colour and
            // the rest, separator included, key 5's, e.g. "Size: 12" becomes Color("Size", 4) +
            // Color(": 12", 5). Text without a separator is coloured entirely as data.
            int index = text.IndexOf(DATA_HEADER_VALUE_SEPERATOR);
            if (index != -1)
            {
                text = Color(text.Substring(0, index), (int)eInfoFileAttributeTypes.attr_for_dataHeaders) + Color(text.Substring(index, text.Length - index), (int)eInfoFileAttributeTypes.attr_for_data);
            }
            else
            {
                text = Color(text, (int)eInfoFileAttributeTypes.attr_for_data);
            }

            sb.Append("<li>" + text + "</li>\n");
            sb_clipboard.Append(strip_html_tags(text));
            sb_clipboard.Append("\r\n");
            // Clearing the flag makes the next StartSection insert a "<br>" before its title.
            rightAfterHeader = false;
        }

        /// <summary>
        /// Only the red, green and blue channels are passed on; alpha is ignored.
        /// </summary>
        public void SetFontAttributes(int type, bool bold, bool italic, bool underline, System.Drawing.Color rgb)
        {
            int redColor = rgb.R;
            int greenColor = rgb.G;
            int blueColor = rgb.B;
            SetFontAttributes(type, bold, italic, underline, redColor, greenColor, blueColor);
        }

        /// <summary>
        /// based on the "type", the fond attributes (color, underline, italics, etc.) are set for the type
        /// </summary>
        /// <param name="type"></param>
        /// <param name="bold"></param>
        /// <param name="italic"></param>
        /// <param name="underline"></param>
        /// <param name="redColor"></param>
        /// <param name="greenColor"></param>
        /// <param name="blueColor"></param>
        public void SetFontAttributes(int type, bool bold, bool italic, bool underline, int redColor, int greenColor, int blueColor)
        {
            // Each key may be registered once; registering the same type again throws
            // ArgumentException from Dictionary.Add.
            string color = ConvertRGBtoHEX(redColor, greenColor, blueColor);
            var attr = new font_attr();
            attr.color = color;
            attr.bold = bold;
            attr.italic = italic;
            attr.underline = underline;
            m_font_attr.Add(type, attr);
        }

        /// <summary>
        /// Stored as hex strings for Start's CSS and for InsertInnerHeaderRow, so this must precede
        /// Start for the stylesheet to use them. The border mode becomes the global one that
        /// StartTable uses when given TABLE_INNER_BORDERS_DEFAULT.
        /// </summary>
        public void SetTableAttributes(System.Drawing.Color thFontColor, System.Drawing.Color tdFontColor, System.Drawing.Color thBackColor, System.Drawing.Color tdBackColor, System.Drawing.Color innerTableHeaderColor, eInfoFileTableInnerborders inner_borders)
        {
            this.thBackColor = ConvertRGBtoHEX(thBackColor);
            this.tdBackColor = ConvertRGBtoHEX(tdBackColor);
            this.thFontColor = ConvertRGBtoHEX(thFontColor);
            this.tdFontColor = ConvertRGBtoHEX(tdFontColor);
            this.innerTableHeaderColor = ConvertRGBtoHEX(innerTableHeaderColor);
            m_table_inner_borders_global = inner_borders;
        }

        /// <summary>
        /// wrap the 'text' in a paragraph
        /// </summary>
        /// <param name="text"></param>
        public void InsertText(string text)
        {
            // Text is not passed through ValidateString, so any markup in it is written as-is.
            sb.Append("<p>" + text + "</p>\n");
            sb_clipboard.Append(strip_html_tags(text));
            sb_clipboard.Append("\r\n");
            rightAfterHeader = false;
        }

        /// <summary>
        /// Bullets are hidden in both cases; indent false also zeroes the left margin and padding
        /// so items align with surrounding text.
        /// </summary>
        public void StartList(bool indent = true)
        {
            if (indent == true)
            {
                sb.Append("<ul style=\"list-style-type: none\">");
            }
            else
            {
                sb.Append("<ul style=\"list-style-type: none; margin-left: 0; padding-left: 0;\">");
            }
            sb_clipboard.Append("\r\n");
        }

        /// <summary>
        /// StartSection calls this once per open nesting level to close lists before starting a new
        /// section.
        /// </summary>
        public void FinishList()
        {
            sb.Append("</ul>");
            sb_clipboard.Append("\r\n");
        }

        public void InsertSpace()
        {
            sb.Append("<p>");
            sb_clipboard.Append("\r\n");
        }

        /// <summary>
        /// this has NO border
        /// </summary>
        public void StartTable()
        {
            // With no titles the table gets no header row and m_temp_max_table_cols becomes 0, so
            // the widest later row decides every colspan.
            List<string> titles = new();
            StartTable(titles, eInfoFileTableInnerborders.TABLE_INNER_OUTER_BORDERS_NONE);
        }

        /// <summary>
        /// this is table with a full header (using main header color). There is no border around the table
        /// </summary>
        /// <param name="strHeader"></param>
        public void StartTable(string strHeader)
        {
            // The title cell's colspan is the COLSPAN1 token, which FinishTable replaces with the
            // full table width, e.g. rows of 3 cells give colspan="3"; with no rows it stays at
            // the starting width of 1.
            List<string> titles = new();
            titles.Add(strHeader);
            m_table_inner_borders_current = eInfoFileTableInnerborders.TABLE_INNER_OUTER_BORDERS_NONE;
            sb.Append("<table class=\"nob\"\n>");

            //aligned headers, to go with the columns
            sb.Append("<tr>\n<th colspan=\"" + m_arColSpanTags[0] + "\">" + strHeader + "</th>\n</tr>\n");
            m_temp_max_table_cols = 1;
            sb_clipboard.Append("\r\n" + strip_html_tags(strHeader) + "\r\n");
        }
        /// <summary>
        /// 'borderWidth' is the size of the border
        /// </summary>
        /// <param name="borderWidth"></param>
        /// <param name="isInnerBorder"></param>
        public void StartTable(int borderWidth, bool isInnerBorder)
        {
            // Cells are still styled as for a borderless table (regcell classes). isInnerBorder
            // true uses the HTML border attribute, which browsers also apply to cells; false draws
            // only a CSS border around the table.
            m_table_inner_borders_current = eInfoFileTableInnerborders.TABLE_INNER_OUTER_BORDERS_NONE;
            if (isInnerBorder == true)
            {
                sb.Append("<table class=\"regcell\" border=\"" + borderWidth + "\"\n" + ">");
            }
            else
            {
                sb.Append("<table class=\"regcell\" style=\"border:" + borderWidth + "px solid black\"" + "\n" + ">");
            }
            m_temp_max_table_cols = 1;
        }

        public void InsertHeaderRow(string str, bool space_before, bool space_after, bool left_align)
        {
            if (space_before == true)
            {
                // The spacer row is one empty cell spanning the full width through the same
                // COLSPAN1 token; spacers are not copied to the clipboard text.
                sb.Append("<tr><td colspan=\"" + m_arColSpanTags[0] + "\">&nbsp;</td></tr>");
            }
            sb.Append("<tr>\n");
            if (left_align == true)
            {
                sb.Append("<th class=\"left\"");
            }
            else
            {
                sb.Append("<th ");
            }

            sb.Append("colspan=\"" + m_arColSpanTags[0] + "\">" + str + "</th>\n</tr>\n");
            if (space_after == true)
            {
                sb.Append("<tr><td colspan=\"" + m_arColSpanTags[0] + "\">&nbsp;</td></tr>");
            }
            sb_clipboard.Append("\r\n" + strip_html_tags(str) + "\r\n");
        }

        /// <summary>
        /// this is right after the main header. the column spans are ignored here because I find it unnecessary for my purposes
        /// </summary>
        /// <param name="str"></param>
        public void InsertInnerHeaderRow(string str)
        {
            // The cell spans the full table width through the COLSPAN1 token and takes its fill
            // from innerTableHeaderColor, which stays null until SetTableAttributes runs.
            sb.Append("<tr>\n");
            sb.Append("<th class=\"left\"");
            sb.Append("colspan=\"" + m_arColSpanTags[0]);
            sb.Append(String.Format("\" style=\"background-color:{0}\">", innerTableHeaderColor));
            sb.Append(str + "</th>\n</tr>\n");
            sb_clipboard.Append("\r\n" + strip_html_tags(str) + "\r\n");
        }

        /// <summary>
        /// the column spans are ignored here because I find it unnecessary for my purposes
        /// </summary>
        public void InsertBlankHeaderRow()
        {
            // A full-width black row used as a divider; it adds nothing to the clipboard text.
            sb.Append("<tr>\n");
            sb.Append("<th class=\"left\"");
            sb.Append("colspan=\"" + m_arColSpanTags[0] + "\" style=\"background-color:black\"></th>\n</tr>\n");
        }

        /// <summary>
        /// the column spans are ignored here because I find it unnecessary for my purposes
        /// </summary>
        /// <param name="titles"></param>
        public void InsertHeaderRow(List<string> titles)
        {
            // Cell classes follow the border mode of the latest StartTable call. The title count
            // does not update m_temp_max_table_cols, so these titles do not widen colspans.
            sb.Append("<tr>\n");
            for (int i = 0; i < titles.Count; i++)
            {
                if (m_table_inner_borders_current == eInfoFileTableInnerborders.TABLE_INNER_BORDERS_DRAW)
                {
                    sb.Append(" <th class=\"wb\">");
                }
                else
                {
                    sb.Append(" <th>");
                }

                sb.Append(titles[i] + "</th>\n");

                sb_clipboard.Append(strip_html_tags(titles[i]) + "\t");
            }

            sb.Append("</tr>\n");
            sb_clipboard.Append("\r\n");
        }

        /// <summary>
        /// start a table, with a header row made of the titles (if there are any)
        /// </summary>
        /// <param name="titles">the column titles</param>
        /// <param name="inner_borders">the border style; the default uses the global setting</param>
        public void StartTable(List<string> titles, eInfoFileTableInnerborders inner_borders = eInfoFileTableInnerborders.TABLE_INNER_BORDERS_DEFAULT)
        {
            // Resets the width to the title count, 0 when there are none; rows added later can
            // only widen it.
            m_temp_max_table_cols = titles.Count;
            sb_clipboard.Append("\r\n");
            // TABLE_INNER_BORDERS_DEFAULT is resolved to the mode set by SetTableAttributes, which
            // is TABLE_INNER_BORDERS_NONE from the constructor.
            if (inner_borders == eInfoFileTableInnerborders.TABLE_INNER_BORDERS_DEFAULT)
            {
                m_table_inner_borders_current = m_table_inner_borders_global;
            }
            else
            {
                m_table_inner_borders_current = inner_borders;
            }
                // DRAW selects the "wb" class, OUTER_NONE selects "nob", and any other mode uses
                // the plain table style with its solid one-pixel outer border.
                if (m_table_inner_borders_current == eInfoFileTableInnerborders.TABLE_INNER_BORDERS_DRAW)
                {
                    sb.Append("<table class=\"wb\" cellspacing=-1 cellpadding=2\n" + ">");
                }
                else if (m_table_inner_borders_current == eInfoFileTableInnerborders.TABLE_INNER_OUTER_BORDERS_NONE)
                {
                    sb.Append("<table class=\"nob\"\n>");
                }
                else
                {
                    sb.Append("<table\n>");
                }
            
            // An empty title list writes no header row at all, not an empty one.
            if (titles.Count > 0)
            {
                sb.Append("<tr>\n");
                for (int i = 0; i < titles.Count; i++)
                {
                    string item = titles[i];
                    if (m_table_inner_borders_current == eInfoFileTableInnerborders.TABLE_INNER_BORDERS_DRAW)
                    {
                        sb.Append(" <th class=\"wb\">");
                    }
                    else
                    {
                        sb.Append(" <th>");
                    }
                    
                    sb.Append(item + "</th>\n");

                    sb_clipboard.Append(strip_html_tags(titles[i]) + "\t");
                }
                sb.Append("</tr>\n");
                sb_clipboard.Append("\r\n");
            }
        }

        public void InsertRowIntoTable(List<double> data, bool hasSideHeader = true)
        {
            List<string> row = new List<string>();
            foreach (var i in Enumerable.Range(0, data.Count))
            {
                // Each double is formatted with the current culture's default formatting, so 2.5
                // may appear as "2.5" or "2,5".
                row.Add(string.Format("{0}", data[i]));
            }
            InsertRowIntoTable(row, hasSideHeader);
        }
        /// <summary>
        /// These fixed-count overloads always use a side header and validation; use the List
        /// overload to change either.
        /// </summary>
        public void InsertRowIntoTable(string str1)
        {
            List<string> strings = new();
            strings.Add(str1);
            InsertRowIntoTable(strings);
        }
        public void InsertRowIntoTable(string str1, string str2)
        {
            List<string> strings = new();
            strings.Add(str1);
            strings.Add(str2);
            InsertRowIntoTable(strings);
        }
        public void InsertRowIntoTable(string str1, string str2, string str3)
        {
            List<string> strings = new();
            strings.Add(str1);
            strings.Add(str2);
            strings.Add(str3);
            InsertRowIntoTable(strings);
        }
        public void InsertRowIntoTable(string str1, string str2, string str3, string str4)
        {
            List<string> strings = new();
            strings.Add(str1);
            strings.Add(str2);
            strings.Add(str3);
            strings.Add(str4);
            InsertRowIntoTable(strings);
        }
        public void InsertRowIntoTable(string str1, string str2, string str3, string str4, string str5)
        {
            List<string> strings = new();
            strings.Add(str1);
            strings.Add(str2);
            strings.Add(str3);
            strings.Add(str4);
            strings.Add(str5);
            InsertRowIntoTable(strings);
        }

        /// <summary>
        /// hasSideHeader means that the first cell of the row is styled as a header
        /// </summary>
        /// <param name="data"></param>
        /// <param name="hasSideHeader"></param>
        public void InsertRowIntoTable(List<string> data, bool hasSideHeader = true, bool skipValidation = false)
        {
            // The widest row so far sets the table width that FinishTable uses for the colspan
            // tokens.
            m_temp_max_table_cols = Math.Max(data.Count, m_temp_max_table_cols);
            sb.Append("<tr>\n");
            for (int i = 0; i < data.Count; i++)
            {
                string item = data[i];
                if (skipValidation is false)
                {
                    item = ValidateString(item);
                }
                // In a borderless table data cells are left-aligned (regcell); in the other modes
                // they are right-aligned numeric cells, with bordered variants for DRAW. The first
                // cell becomes a side header only when hasSideHeader is true.
                if (m_table_inner_borders_current == eInfoFileTableInnerborders.TABLE_INNER_OUTER_BORDERS_NONE)
                {
                    if (hasSideHeader == true && i == 0)
                    {
                        sb.Append(" <td class=\"regcellheader\"");
                    }
                    else
                    {
                        sb.Append(" <td class=\"regcell\"");
                    }
                }
                else
                {
                    if (hasSideHeader == true && i == 0)
                    {
                        if (m_table_inner_borders_current == eInfoFileTableInnerborders.TABLE_INNER_BORDERS_DRAW)
                        {
                            sb.Append(" <td class=\"wbregcell\"");
                        }
                        else
                        {
                            sb.Append(" <td class=\"regcellheader\"");
                        }
                    }
                    else
                    {
                        if (m_table_inner_borders_current == eInfoFileTableInnerborders.TABLE_INNER_BORDERS_DRAW)
                        {
                            sb.Append(" <td class=\"wbnumcell\"");
                        }
                        else
                        {
                            sb.Append(" <td class=\"numcell\"");
                        }
                    }
                }

                
                // Only a row's last cell gets a colspan token, chosen by its column index, so
                // short rows stretch to the table width. E.g. width 4 and a 2-cell row: the last
                // cell has i = 1, COLSPAN2 becomes 4 - 1 = 3, and the row covers 1 + 3 = 4
                // columns. Cells at index 6 or higher get no colspan.
                if ((i == data.Count -1) && (i < m_arColSpanTags.Count))
                {
                    sb.Append(" colspan=\"" + m_arColSpanTags[i] + "\"");
                }
                sb.Append("> ");
                sb.Append(item + " </td>\n");

                sb_clipboard.Append(strip_html_tags(item) + "\t");
            }

            sb.Append("</tr>\n");
            sb_clipboard.Append("\r\n");
        }

        /// <summary>
        /// any additional cells that are to be spanned will be replaced with the appriate number of spaces to make the table look uniform
        /// </summary>
        public void FinishTable()
        {
            // Replace runs over the whole builder, so every StartTable must be closed with
            // FinishTable before the next table begins; otherwise an earlier table's tokens take
            // the later table's width. A full-width row's last cell resolves to colspan 1.
            for (int i = 0; i < m_arColSpanTags.Count; i++)
            {
                string newString = String.Format("{0}", m_temp_max_table_cols - i);
                sb.Replace(m_arColSpanTags[i], newString);
            }

            sb.Append("</table><br>\n");
            sb_clipboard.Append("\r\n");
            // Setting the flag makes the next StartSection skip its leading "<br>".
            rightAfterHeader = true;
        }

        public void StartSection(string title, eInfoFileAttributeTypes level)
        {
            // attr_for_headers and attr_for_level1 both equal 1, so this test and the ones below
            // for italics and the rule also match attr_for_level1.
            if (level == eInfoFileAttributeTypes.attr_for_headers)
            {
                m_lastLevel--;
            }

            // Closes m_lastLevel - level + 1 lists. E.g. after a level-3 section, starting level 2
            // closes 2 lists and then reopens one; a header after level 2 first drops m_lastLevel
            // to 1 and closes 1. A zero or negative count closes none.
            for (int i = 0; i < m_lastLevel - (int)level + 1; i++)
            {
                FinishList();
            }

            sb_clipboard.Append("\r\n");
            sb_clipboard.Append(strip_html_tags(title));
            sb_clipboard.Append("\r\n");

            sb.Append("<p>");
            if (rightAfterHeader == false)
            {
                sb.Append("<br>");
            }
            // Colour and style always come from key 1 whatever the level; only the font size
            // changes with the level.
            font_attr attr = m_font_attr[1];

            if (attr.bold == true)
            {
                sb.Append("<b>");
            }

            if (attr.italic == true || (level == eInfoFileAttributeTypes.attr_for_headers))
            {
                sb.Append("<i>");
            }

            if (attr.underline == true)
            {
                sb.Append("<u>");
            }

            // With a normal size of 10 this gives 14pt for level 1, 12pt for level 2 and 10pt for
            // level 3.
            string fontSize = String.Format("{0}", GetFontSize((int)level));
            sb.Append("<font style= \"color:" + attr.color + "; font-size:" + fontSize + "pt\">" + title + "</font>");

            if (attr.bold == true)
            {
                sb.Append("</b>");
            }

            if (attr.italic == true || (level == eInfoFileAttributeTypes.attr_for_headers))
            {
                sb.Append("</i>");
            }

            if (attr.underline == true)
            {
                sb.Append("</u>");
            }

            // Level 2 and 3 titles open an indented list so that the AddToList items that follow
            // nest under them; level 1 opens none.
            if (level == eInfoFileAttributeTypes.attr_for_level2 || level == eInfoFileAttributeTypes.attr_for_level3)
            {
                StartList(true);
            }
            m_lastLevel = (int)level; //don't allow none_any;
            // The rule is drawn only for a non-empty level-1 or header title.
            if (level == eInfoFileAttributeTypes.attr_for_headers && !string.IsNullOrEmpty(title))
            {
                sb.Append("<hr /><p>");
            }

            rightAfterHeader = true;
        }

        public string Super(string str)
        {
            string formattedStr = "<sup>" + str + "</sup>";
            return formattedStr;
        }
        /// <summary>
        /// Unlike sup, sub tags are not protected by ValidateString, so subscripts only survive
        /// where validation is skipped.
        /// </summary>
        public string Subscript(string str)
        {
            string formattedStr = "<sub>" + str + "</sub>";
            return formattedStr;
        }
        public string Color(string str, int num)
        {
            // The colour comes from the attribute registered for num, e.g. "<font color =
            // #000000>text</font>"; an unregistered num throws KeyNotFoundException.
            string formattedStr = "<font color = " + m_font_attr[num].color + ">" + str + "</font>";
            return formattedStr;
        }
        public string Bold(string str)
        {
            string formatedStr = "<b>" + str + "</b>";
            return formatedStr;
        }

        /// <summary>
        /// only one title is ever inserted into an output (i.e. there is only one title_level)
        /// </summary>
        /// <param name="str"></param>
        public void InsertTitle(string str)
        {
            // Level -1 gives the normal size plus 8, e.g. 18pt at the normal size of 10. The
            // wrapping tags from key -1's flags are added around a font element that is already
            // bold and italic, and the title text is not validated.
            string size = String.Format("{0}", GetFontSize(-1));
            sb.Append("<p style=\"text-align:center\">");
            string title = "<font style= \"text-align:center; font-style:italic; font-weight: bold; color:" + m_font_attr[-1].color + "; font-size:" + size + "pt\">" + str + "</font>";
            if (m_font_attr[-1].bold == true)
            {
                title = "<b>" + title + "</b>";
            }
            if (m_font_attr[-1].italic == true)
            {
                title = "<i>" + title + "</i>";
            }
            if (m_font_attr[-1].underline == true)
            {
                title = "<u>" + title + "</u>";
            }
            sb.Append(title);
            sb.Append("</p>");
            sb_clipboard.Append(strip_html_tags(str));
            sb_clipboard.Append("\r\n");
        }
        #endregion
        #region privates
        /// <summary>
        /// Protects the five allowed tags with placeholders, escapes every other '&lt;', '&gt;',
        /// '"' and '&amp;', then restores the tags. '&amp;' is escaped before the entity strings
        /// are inserted, so they are not escaped twice. E.g. "a&lt;i&gt;" becomes
        /// "a&lt;code&gt;&amp;lt;&lt;/code&gt;i&lt;code&gt;&amp;gt;&lt;/code&gt;", while
        /// "&lt;b&gt;x&lt;/b&gt;" is kept.
        /// </summary>
        protected string ValidateString(string str)
        {
            string SUB_BEGIN_LBSYM = "$$_PLACEHOLDER_LB_$$";
            string SUB_BEGIN_RBSYM = "$$_PLACEHOLDER_RB_$$";
            string SUB_BEGIN_QUOTESYM = "$$_PLACEHOLDER_QUOTE_$$";
            string SUB_BEGIN_AMPSYM = "$$_PLACEHOLDER_AMP_$$";
            string SUB_BEGIN_SUPSYM = "$$_PLACEHOLDER_SUP_$$";
            string SUB_END_SUPSYM = "$$_PLACEHOLDER_ENDSUP_$$";
            string SUB_BEGIN_BOLDSYM = "$$_PLACEHOLDER_BOLD_$$";
            string SUB_END_BOLDSYM = "$$_PLACEHOLDER_ENDBOLD_$$";
            string SUB_BR = "$$_PLACEHOLDER_BR_$$";

            str = str.Replace("<sup>", SUB_BEGIN_SUPSYM);
            str = str.Replace("</sup>", SUB_END_SUPSYM);
            str = str.Replace("<b>", SUB_BEGIN_BOLDSYM);
            str = str.Replace("</b>", SUB_END_BOLDSYM);
            str = str.Replace("<br>", SUB_BR);

            str = str.Replace("<", SUB_BEGIN_LBSYM); // use code rather than left/right brace so that doesn't treat as HTML
            str = str.Replace(">", SUB_BEGIN_RBSYM); // use code rather than left/right brace so that doesn't treat as HTML
            str = str.Replace("\"", SUB_BEGIN_QUOTESYM);
            str = str.Replace("&", SUB_BEGIN_AMPSYM);
            str = str.Replace(SUB_BEGIN_LBSYM, "<code>&lt;</code>");
            str = str.Replace(SUB_BEGIN_RBSYM, "<code>&gt;</code>");
            str = str.Replace(SUB_BEGIN_QUOTESYM, "<code>&quot;</code>");
            str = str.Replace(SUB_BEGIN_AMPSYM, "<code>&amp;</code>");

            str = str.Replace(SUB_BEGIN_SUPSYM, "<sup>");
            str = str.Replace(SUB_END_SUPSYM, "</sup>");
            str = str.Replace(SUB_BEGIN_BOLDSYM, "<b>");
            str = str.Replace(SUB_END_BOLDSYM, "</b>");
            str = str.Replace(SUB_BR, "<br>");

            return str;
        }
        /// <summary>
        /// The alpha channel is dropped, so translucent colours become opaque in the HTML.
        /// </summary>
        protected string ConvertRGBtoHEX(System.Drawing.Color clr)
        {
            int R = clr.R;
            int G = clr.G;
            int B = clr.B;

            return ConvertRGBtoHEX(R, G, B);
        }

        /// <summary>
        /// Each channel is split into its high and low hex digits by dividing by 16 and taking the
        /// remainder, e.g. 240 gives "F0"; a channel outside 0 to 255 makes Substring throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        protected string ConvertRGBtoHEX(int r, int g, int b)
        {
            string hexValues = "0123456789ABCDEF";
            string Rvalue = hexValues.Substring(r / 16, 1) + hexValues.Substring(r % 16, 1);
            string Gvalue = hexValues.Substring(g / 16, 1) + hexValues.Substring(g % 16, 1);
            string Bvalue = hexValues.Substring(b / 16, 1) + hexValues.Substring(b % 16, 1);

            return "#" + Rvalue + Gvalue + Bvalue;
        }

        /// <summary>
        /// "level" can be one of: eInfoFileAttributeTypes.attr_for_title_level = -1,
        /// eInfoFileAttributeTypes.attr_for_level1 = 1,
        /// eInfoFileAttributeTypes.attr_for_level2 = 2,
        /// eInfoFileAttributeTypes.attr_for_level3 = 3,
        /// eInfoFileAttributeTypes.attr_for_dataHeaders = 4,
        /// eInfoFileAttributeTypes.attr_for_data = 5
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        protected int GetFontSize(int level)
        {
            // Level 3 gets the normal size and each step toward level 1 adds 2pt, so a higher
            // level number gives smaller text, e.g. at normal 10, level 4 gives 8 and level 5
            // gives 6.
            return normalFontSize + ((3 - level) * 2);
        }

        /// <summary>
        /// this method removes the Html tags from the given str_html string.
        /// </summary>
        /// <param name="str_html"></param>
        /// <returns></returns>
        public string strip_html_tags(string str_html)
        {
            // Copies the text between tags and skips from each '<' to the next '>'; a '<' with no
            // closing '>' is copied verbatim with the rest of the string. E.g. "<b>Hi</b>!" gives
            // "Hi!", and an empty string gives "".
            string outString = "";
            int startNodeIndex = 0, pointer = 0;
            do
            {
                startNodeIndex = str_html.IndexOf('<', pointer);
                if (startNodeIndex != -1)
                {
                    if (pointer < startNodeIndex)
                    {
                        outString += str_html.Substring(pointer, startNodeIndex - pointer);
                    }
                    int stopNodeIndex = str_html.IndexOf('>', startNodeIndex);
                    if (stopNodeIndex == -1)
                    {
                        outString += str_html.Substring(startNodeIndex);
                        break;
                    }
                    pointer = stopNodeIndex + 1;

                }
                else
                {
                    outString += str_html.Substring(pointer);
                    break;
                }
            }
            while (pointer < str_html.Length);

            // Decodes the four entities that ValidateString produces, so "<code>&lt;</code>" reads
            // as "<" in the clipboard.
            outString = outString.Replace("&lt;", "<");
            outString = outString.Replace("&gt;", ">");
            outString = outString.Replace("&quot;", "\"");
            outString = outString.Replace("&amp;", "&");

            return outString;
        }

        public void InsertColorBlock(System.Drawing.Color color)
        {
            // The swatch goes only into the HTML; the clipboard text gets just a line break.
            sb_clipboard.Append("\r\n");
            sb.Append(GetColorBlock(color));
        }
        /// <summary>
        /// Builds a two-cell row of a label and a colour swatch; validation is skipped so the
        /// swatch's table markup is not escaped, and there is no side header.
        /// </summary>
        public void InsertColor(PropertyData p)
        {
            List<string> strings = new();
            strings.Add("Color:");
            strings.Add(GetColorBlock(System.Drawing.Color.FromArgb(p.Colour.A, p.Colour.R, p.Colour.G, p.Colour.B)));
            InsertRowIntoTable(strings, hasSideHeader: false, skipValidation: true);
        }
        /// <summary>
        /// Same row as the PropertyData overload, built from a WPF colour with its alpha carried
        /// over.
        /// </summary>
        public void InsertColor(System.Windows.Media.Color colour)
        {
            List<string> strings = new();
            strings.Add("Color:");
            strings.Add(GetColorBlock(System.Drawing.Color.FromArgb(colour.A, colour.R, colour.G, colour.B)));
            InsertRowIntoTable(strings, hasSideHeader: false, skipValidation: true);
        }

        /// <summary>
        /// Only the HTML receives the formula markup; the clipboard text gets a line break.
        /// </summary>
        public void InsertFormula(string path)
        {
            sb_clipboard.Append("\r\n");
            sb.Append(GetFormula(path));
        }

        public string GetFormula(string path)
        {
            string block = "";
            block += "<Image Source= {rfc:Icon \"" + path + "}>";
            return block;
        }
        /// <summary>
        /// this makes it small, i.e. a column displays '_', and it seems that the cell size is dependent on the font size
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public string GetColorBlock(System.Drawing.Color color)
        {
            // The black table background shows through the 1-pixel cell spacing as a frame. The
            // "___" text is drawn in the cell's own colour, so it is invisible but gives the cell
            // its width.
            string block = "";
            block += "<table bgcolor=black cellspacing=1 cellpading=1 border=0>\n";
            block += "<tr><td bgcolor=" + ConvertRGBtoHEX(color) + ">";
            block += "<font color = " + ConvertRGBtoHEX(color) + ">___";
            block += "</td></tr></table>";

            return block;

        }

        public void InsertHTML(String html_string)
        {
            // Raw HTML is appended without validation and adds nothing to the clipboard text.
            sb.Append(html_string);
        }

        public void InsertImage(String path)
        {
            // The path is inserted unescaped, and the clipboard text is not touched.
            sb.Append("<p><img src = \"");
            sb.Append(path);
            sb.Append("\" border=\"0\"></img>");
        }

        public string CreateAnchor(string reference)
        {
            // Links to the target named reference and shows the reference itself as the link text;
            // AnchorJumpLocation writes the matching target.
            return "<a href=\"#" + reference + "\">" + reference + "</a>";
        }

        /// <summary>
        /// meant to be used in columns (hence the return value is in a List&lt;string&gt;)
        /// add the 'tag', then the 'stuff' to jump to
        /// </summary>
        /// <param name="reference"></param>
        /// <returns></returns>
        public List<string> CreateAnchor(string identifier, string reference)
        {
            // Pass the list to InsertRowIntoTable with skipValidation true; validation would
            // otherwise escape the link markup into visible text.
            List<string> strings = new();
            strings.Add(identifier);
            strings.Add("<a href=\"#" + reference + "\">" + reference + "</a>");
            return strings;
        }

        /// <summary>
        /// meant to be used in the middle of a tale (hence the return value is in a List&lt;string&gt;)
        /// </summary>
        /// <param name="jumpTo"></param>
        /// <returns></returns>
        public List<string> AnchorJumpLocation(string jumpTo)
        {
            // Also needs skipValidation true when inserted as a row, for the same reason as
            // CreateAnchor.
            List<string> strings = new();
            strings.Add("<a name=\"" + jumpTo + "\"></a>");
            return strings;
        }

        #endregion
        /// <summary>
        /// Defaults to plain black; SetFontAttributes overwrites every field with the caller's
        /// values.
        /// </summary>
        public class font_attr
        {
            public font_attr() { color = "black"; bold = false; italic = false; underline = false; }
            public string color;
            public bool italic;
            public bool bold;
            public bool underline;
        }
        #region ennumerations
        /// <summary>
        /// Member order matches the smallest-to-largest order FactorFontSize uses and that
        /// FontSizeItemsSource lists.
        /// </summary>
        public enum FontSizeType
        {
            [DescriptionWithFileLabel("Smallest", "Smallest")]
            FONT_SIZE_SMALLEST,
            [DescriptionWithFileLabel("Smaller", "Smaller")]
            FONT_SIZE_SMALLER,
            [DescriptionWithFileLabel("Small", "Small")]
            FONT_SIZE_SMALL,
            [DescriptionWithFileLabel("Normal", "Normal")]
            FONT_SIZE_NORMAL,
            [DescriptionWithFileLabel("Large", "Large")]
            FONT_SIZE_LARGE,
            [DescriptionWithFileLabel("Larger", "Larger")]
            FONT_SIZE_LARGER,
            [DescriptionWithFileLabel("Largest", "Largest")]
            FONT_SIZE_LARGEST
        }
        /// <summary>
        /// The values double as m_font_attr keys and GetFontSize levels. Because headers and level
        /// 1 share the value 1, an equality test cannot tell them apart.
        /// </summary>
        public enum eInfoFileAttributeTypes
        {
            attr_for_title_level = -1,
            attr_for_headers = 1, //all headers are same level
            attr_for_level1 = 1,
            attr_for_level2 = 2,
            attr_for_level3 = 3,
            attr_for_dataHeaders = 4,
            attr_for_data = 5
        };
        /// <summary>
        /// DEFAULT is only meaningful as a StartTable argument, where it stands for the global mode
        /// from SetTableAttributes.
        /// </summary>
        public enum eInfoFileTableInnerborders
        {
            TABLE_INNER_BORDERS_NONE = 0,
            TABLE_INNER_OUTER_BORDERS_NONE = 1,
            TABLE_INNER_BORDERS_DRAW = 2,
            TABLE_INNER_BORDERS_DEFAULT = 3
        };


        #endregion
        /// <summary>
        /// Keyed by the attribute-type integer; each key holds one attribute set for the life of
        /// the instance.
        /// </summary>
        Dictionary<int, font_attr> m_font_attr;
        /// <summary>
        /// Set by Start from pickedFontSize through FactorFontSize; every level size in GetFontSize
        /// is an offset from it.
        /// </summary>
        private int normalFontSize;
        protected FontSizeType pickedFontSize;

        public static System.Drawing.Color MediaColorToSystemColor(System.Windows.Media.Color color)
        {
            // FromArgb with three components gives an opaque colour, so the WPF alpha is lost
            // here, unlike the reverse conversion below.
            System.Drawing.Color col = System.Drawing.Color.FromArgb(color.R, color.G, color.B);
            return col;
        }

        public static System.Windows.Media.Color SystemColorToMediaColor(System.Drawing.Color color)
        {
            System.Windows.Media.Color col = System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
            return col;
        }

        /// <summary>
        /// Holds a CSS colour name rather than a hex value and is written directly into the body
        /// and table styles.
        /// </summary>
        String bgColor;
        protected string fontName;
        private string tdFontColor;
        private string thFontColor;
        private string thBackColor;
        private string tdBackColor;
        private string innerTableHeaderColor;
        private eInfoFileTableInnerborders m_table_inner_borders_current;
        /// <summary>
        /// The mode set by SetTableAttributes; m_table_inner_borders_current is the mode of the
        /// table being written and decides the cell classes.
        /// </summary>
        private eInfoFileTableInnerborders m_table_inner_borders_global;
        protected string DATA_HEADER_VALUE_SEPERATOR;
        /// <summary>
        /// The widest column count seen in the current table; StartTable resets it and FinishTable
        /// consumes it.
        /// </summary>
        protected int m_temp_max_table_cols;
        protected List<string> m_arColSpanTags;
        /// <summary>
        /// The level of the last section; StartSection uses it to work out how many nested lists to
        /// close.
        /// </summary>
        protected int m_lastLevel;
        /// <summary>
        /// True right after a section title or table, so that a following section does not add an
        /// extra line break.
        /// </summary>
        protected bool rightAfterHeader;

        public String m_strInfoFileName;
        public String textToWrite;
        StringBuilder sb;
        /// <summary>
        /// Plain-text twin of sb, with cells separated by tabs and lines by CRLF; Write does not
        /// save it.
        /// </summary>
        StringBuilder sb_clipboard;
    }
}
