/*
 * Writes indented "key: value" lines to an optional StreamWriter, grouped into named sections
 * whose start and end lines bracket a deeper indent. StartSection writes its line, pushes the name
 * and adds TAB_LENGTH spaces; EndSection removes them, pops the name and writes the end line, so
 * calls must pair in LIFO order. With no writer every write is skipped, and sections change no
 * state.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media;

namespace LORRAVIA
{
    public class SimpleFileWriter
    {
        private StreamWriter _sw;
        /// <summary>
        /// Changing this while a section is open makes EndSection trim a different width than
        /// StartSection added.
        /// </summary>
        public int TAB_LENGTH = 2;
        private string _indent = "";
        private Stack<string> _sectionNames = new Stack<string>();

        public SimpleFileWriter()
        {
        }

        public SimpleFileWriter(StreamWriter sw)
        {
            _sw = sw;
        }

        public void WriteLine(string line)
        {
            if (_sw != null)
                _sw.WriteLine(_indent + line);
        }

        /// <summary>
        /// Unlike WriteLine and Item, no indent is prefixed.
        /// </summary>
        public void Write(string text)
        {
            if (_sw != null)
                _sw.Write(text);
        }

        public void Item(string key, string value)
        {
            if (_sw != null)
                _sw.WriteLine(_indent + key + ": " + value);
        }

        /// <summary>
        /// With key "v" and values {1.5, 2}, this writes "v start:", then "num: 2", "0: 1.5" and
        /// "1: 2" indented, then "v end:".
        /// </summary>
        public void Item(string key, double[] values)
        {
            if (_sw == null)
                return;

            StartSection(key);
            Item("num", values.Count());
            for (var i = 0; i < values.Count(); ++i)
            {
                Item(i.ToString(), values[i]);
            }

            EndSection();
        }

        public void Item(string key, int value)
        {
            if (_sw != null)
                _sw.WriteLine(_indent + key + ": " + value);
        }

        public void Item(string key, double value)
        {
            if (_sw != null)
                _sw.WriteLine(_indent + key + ": " + value);
        }

        public void Item(string key, bool value)
        {
            if (_sw != null)
                _sw.WriteLine(_indent + key + ": " + (value ? "yes" : "no"));
        }

        /// <summary>
        /// Only the red, green and blue bytes are written; alpha is dropped.
        /// </summary>
        public void Item(string key, Color value)
        {
            if (_sw != null)
                _sw.WriteLine(_indent + key + ": " + value.R + ", " + value.G + ", " + value.B);
        }

        public void StartSection(string name)
        {
            if (_sw != null)
            {
                _sw.WriteLine(_indent + name + " start:");
                _indent += new string(' ', TAB_LENGTH);
                _sectionNames.Push(name);
            }
        }

        public void EndSection()
        {
            // Calls with no open section write nothing, as do calls after the indent has been
            // emptied by RemoveOneIndent.
            if (_sw != null && _indent != "" && _sectionNames.Count > 0)
            {
                if (_indent.Length >= TAB_LENGTH)
                {
                    _indent = _indent.Substring(0, _indent.Length - TAB_LENGTH);
                }

                var name = _sectionNames.Pop();

                _sw.WriteLine(_indent + name + " end:");
            }
        }

        /// <summary>
        /// These share the section indent but not the name stack, so keep them balanced inside a
        /// section.
        /// </summary>
        public void AddOneIndent()
        {
            _indent += new string(' ', TAB_LENGTH);
        }

        public void RemoveOneIndent()
        {
            if (_indent.Length >= TAB_LENGTH)
            {
                _indent = _indent.Substring(0, _indent.Length - TAB_LENGTH);
            }
        }
    }
}
