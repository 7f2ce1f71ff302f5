/*
 * Holds the appearance and section-visibility settings edited through an Xceed WPF PropertyGrid,
 * where Category, DisplayName and PropertyOrder decide how each property is grouped, labelled and
 * ordered. Every setter stores the value and then calls RaisePropertyChanged with the property
 * name and the new value, with no equality check, so assigning the same value again still
 * notifies. The constructor assigns its defaults through the public setters, so change
 * notifications already fire while the object is being built. The nested InfoViewSection items
 * form a tree in which a visibility change on a section cascades down to its children.
 */
using static LORRAVIA.InfoFile;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit.PropertyGrid;

namespace LORRAVIA
{
    public class InfoViewOptions : PropertyChangedRaiser
    {
        private FontFamily _fontname;
        private FontSizeType _fontsize;
        private Color _TitleColor;
        private Color _NameColor;
        private Color _DataColor;
        private Color _TableHeaderColor;
        private Color _InnerTableHeaderColor;
        private Boolean _InnerTableBorders;

        /// <summary>
        /// Top-level sections; it starts empty and is swapped as a whole by the
        /// section_visibilities setter.
        /// </summary>
        private ObservableCollection<InfoViewSection> _section_visibilities;

        public InfoViewOptions()
        {
            // Defaults go through the setters rather than the fields, so each one raises a change
            // notification during construction.
            fontname = new FontFamily("Arial");
            fontsize = FontSizeType.FONT_SIZE_NORMAL;

            TitleColor = Color.FromRgb(0, 0, 128);
            NameColor = Color.FromRgb(0, 0, 0);
            DataColor = Color.FromRgb(0, 0, 0);
            TableHeaderColor = Color.FromRgb(211, 211, 211);
            InnerTableHeaderColor = Color.FromRgb(176, 201, 225);
            InnerTableBorders = false;

            // An empty list, so the grid's collection editor shows no sections until some are
            // added.
            section_visibilities = new ObservableCollection<InfoViewSection>();

        }

        [Category("Appearance")]
        [DisplayName("Font Name")]
        [PropertyOrder(0)]
        public FontFamily fontname
        {
            get
            {
                return _fontname;
            }
            set
            {
                _fontname = value;
                // Raised on every assignment, even when the value equals the current font, unlike
                // InfoViewSection's setters, which compare first.
                RaisePropertyChanged("fontname", value);
            }
        }
        /// <summary>
        /// The ItemsSource attribute makes the grid offer the choices produced by
        /// FontSizeItemsSource.
        /// </summary>
        [Category("Appearance")]
        [DisplayName("Font Size")]
        [PropertyOrder(1)]
        [ItemsSource(typeof(FontSizeItemsSource))]
        public FontSizeType fontsize
        {
            get
            {
                return _fontsize;
            }
            set
            {
                _fontsize = value;
                RaisePropertyChanged("fontsize", value);
            }
        }
        [Category("Appearance")]
        [DisplayName("Title")]
        [PropertyOrder(2)]
        public Color TitleColor
        {
            get
            {
                return _TitleColor;
            }
            set
            {
                _TitleColor = value;
                RaisePropertyChanged("TitleColor", value);
            }
        }
        [Category("Appearance")]
        [DisplayName("Name")]
        [PropertyOrder(3)]
        public Color NameColor
        {
            get
            {
                return _NameColor;
            }
            set
            {
                _NameColor = value;
                RaisePropertyChanged("NameColor", value);
            }
        }
        [Category("Appearance")]
        [DisplayName("Data")]
        [PropertyOrder(4)]
        public Color DataColor
        {
            get
            {
                return _DataColor;
            }
            set
            {
                _DataColor = value;
                RaisePropertyChanged("DataColor", value);
            }
        }
        [Category("Appearance")]
        [DisplayName("Table Header")]
        [PropertyOrder(5)]
        public Color TableHeaderColor
        {
            get
            {
                return _TableHeaderColor;
            }
            set
            {
                _TableHeaderColor = value;
                RaisePropertyChanged("TableHeaderColor", value);
            }
        }
        /// <summary>
        /// Uses the same PropertyOrder as TableHeaderColor, so the attributes alone do not decide
        /// which of the two is listed first.
        /// </summary>
        [Category("Appearance")]
        [DisplayName("Inner Table Header")]
        [PropertyOrder(5)]
        public Color InnerTableHeaderColor
        {
            get
            {
                return _InnerTableHeaderColor;
            }
            set
            {
                _InnerTableHeaderColor = value;
                RaisePropertyChanged("InnerTableHeaderColor", value);
            }
        }
        [Category("Appearance")]
        [DisplayName("Inner Table Borders")]
        [PropertyOrder(6)]
        public Boolean InnerTableBorders
        {
            get
            {
                return _InnerTableBorders;
            }
            set
            {
                _InnerTableBorders = value;
                RaisePropertyChanged("InnerTableBorders", value);
            }
        }

        /// <summary>
        /// A node in the section tree shown under Section Visibility; as an ObservableIndexedItem
        /// it can report its position in whatever indexed collection becomes its container.
        /// </summary>
        public class InfoViewSection : ObservableIndexedItem
        {
            /// <summary>
            /// A plain field, so changing it raises no notification.
            /// </summary>
            public Int32 type;
            private String _name;
            private Boolean _visibility;

            public InfoViewSection()
            {
                // New sections start visible; children stays null until it is assigned, and while
                // it is null no cascade happens.
                _visibility = true;
            }

            public String name
            {
                get
                {
                    return _name;
                }
                set
                {
                    // Notifies with the old and new values only when the text actually changes.
                    if (_name != value)
                    {
                        String old = _name;
                        _name = value;
                        this.RaisePropertyChanged("name", old, _name);
                    }
                }
            }
            public Boolean visibility
            {
                get
                {
                    return _visibility;
                }
                set
                {
                    // The equality check also ends the cascade: a child that already has the new
                    // value neither notifies nor walks its own children.
                    if (_visibility != value)
                    {
                        Boolean old = _visibility;
                        _visibility = value;
                        this.RaisePropertyChanged("visibility", old, _visibility);
                        if (this.children != null)
                        {
                            // Assigning through each child's setter makes the change recursive;
                            // for example, hiding a section hides its children, then their
                            // children, and so on.
                            foreach (var child in children)
                            {
                                child.visibility = value;
                            }
                        }
                    }
                }
            }
            public ObservableCollection<InfoViewSection> children { get; set; }
        }

        /// <summary>
        /// The Xceed CollectionEditor lets the user add, remove and edit InfoViewSection entries
        /// from inside the grid.
        /// </summary>
        [DisplayName("Section Visibility")]
        [Category("Visibility")]
        [Editor(typeof(Xceed.Wpf.Toolkit.PropertyGrid.Editors.CollectionEditor), typeof(Xceed.Wpf.Toolkit.PropertyGrid.Editors.CollectionEditor))]
        public ObservableCollection<InfoViewSection> section_visibilities
        {
            get
            {
                return _section_visibilities;
            }
            set
            {
                // Replaces the whole collection reference; edits made to items inside the
                // collection do not pass through this setter.
                _section_visibilities = value;
                RaisePropertyChanged("section_visibilities", value);
            }
        }
    }
}
