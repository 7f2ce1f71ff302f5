/*
 * Walks an IRFCPropertyTree cursor to build two views of the same backing object: flat editable
 * rows for a property DataGrid, and a nested tooltip grid that is assembled as a XAML string and
 * parsed at run time. Both walkers need the tree to be built, filtered and reset to its root
 * first; they then recurse on the same tree object, so each nested call moves the shared cursor
 * that the outer loop continues from. The tooltip path runs GetDataTipFromProperty, then
 * GetDataTipList, then GetDataTipContentsFromSubTree, which turns leaves into escaped header/value
 * strings; DataTipFromSubList then emits one Label row per entry. The two template selectors map
 * each row type to a DataTemplate resource key, and the DataTipProperty classes hold the
 * intermediate tooltip tree.
 */
using System;
using System.Windows;
using System.IO;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Markup;
using System.Reflection;
using LORRAVIA;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using System.Collections.ObjectModel;
using System.Text;

namespace DorraRa
{
    /// <summary>
    /// Turns an IRFCProperty tree into flat rows for a WPF DataGrid and into nested XAML tooltips.
    /// Instance members serve the grid; the static members serve tooltips, which are built with the
    /// property's own Units and no regeneration callback.
    /// </summary>
    public class RFCPropertyGenerator
    {
        /// <summary>
        /// Current backing class being generated
        /// </summary>
        public IRFCProperty Property { get; }

        /// <summary>
        /// Units used as the basis for the generated header strings
        /// </summary>
        protected Units _units;

        /// <summary>
        /// Method called to reset the attached visual regeneration, which will regenerate
        /// the DataGrid and attached GridView sections
        /// </summary>
        protected Action _regenerationAction;

        /// <summary>
        /// Constructor of class which generates a DataGrid desired display format
        /// </summary>
        /// <param name="newProperty">Backing class that we are building our DataGrid around. We
        /// use the buildTree method to define what properties we want to be generated, and how the
        /// hierarchy of those properties works</param>
        public RFCPropertyGenerator(IRFCProperty newProperty, Units units, Action regenerationAction)
        {
            // Only stores the inputs; no tree is built until GenerateDataGrid is called, so a
            // later change to the backing object's tree is seen on the next generation.
            this.Property = newProperty;
            _units = units;
            _regenerationAction = regenerationAction;
        }

        /// <summary>
        /// Method which generates a DataGrid building class
        /// </summary>
        /// <returns>The DataGrid (and children) display information</returns>
        public ObservableCollection<DataGridDisplayProperty> GenerateDataGrid(PropertyGrid grid)
        {
            // A null backing class yields null rather than an empty collection, so binding code
            // must handle a null ItemsSource.
            if (Property != null)
            {
                // buildTree must run before SetFilter and SetRootNodeAsCurrent; the walk in
                // GetDataGridContentsFromSubTree starts from whatever node is current, so skipping
                // the reset would start mid-tree.
                RFCPropertyTree propertyTree         = Property.buildTree();
                //  Set this tree's filter to the DIALOG filter
                propertyTree.SetFilter(eRFCPropertyTreeFilters.DIALOG);
                //  Reset the tree to expose its root
                propertyTree.SetRootNodeAsCurrent();

                // The top-level read-only flag comes from the tree itself, and the flat list is
                // wrapped in an ObservableCollection so the grid can observe later adds or
                // removals.
                return new ObservableCollection<DataGridDisplayProperty>(GetDataGridContentsFromSubTree(Property, propertyTree, propertyTree.isReadOnly));
            }

            // Reached only when Property is null.
            return null;
        }

        /// <summary>
        /// Method which builds a list of display properties given a portion of the property tree
        /// </summary>
        /// <param name="backingClass">Backing class which is the level the propertyTree** is currently
        /// at. This may be a subclass, for example, if currentNode is currently at the name of a
        /// lower level class</param>
        /// <param name="propertyTree">Property tree object we are building from**</param>
        /// <param name="isReadOnly">Flag which denotes whether or not ALL data being generated
        /// this tree will be read only</param>
        /// <returns>List of display properties</returns>
        public List<DataGridDisplayProperty> GetDataGridContentsFromSubTree(IRFCProperty backingClass, RFCPropertyTree propertyTree, bool isReadOnly = false)
        {
            // Rows are appended in tree order, so a section header always lands directly before
            // the rows of its section.
            List<DataGridDisplayProperty> dataGridContents = new List<DataGridDisplayProperty>();
            Type backingType = backingClass.GetType();

            // The loop enters the current subtree with GetNextNodeInSubTree and then steps across
            // siblings until null. Recursive calls below advance the same tree object, so when one
            // returns, GetNextSiblingNode continues after the whole nested section rather than
            // re-reading it.
            for (RFCTreeNode node = propertyTree.GetNextNodeInSubTree(); node != null; node = propertyTree.GetNextSiblingNode())
            {
                // IsCurrentNodeBranch takes no node argument, so it reads the tree's own cursor;
                // it must be asked before any recursion moves that cursor.
                if (propertyTree.IsCurrentNodeBranch())
                {
                    // A branch holding another backing object starts a nested section whose leaves
                    // are resolved against that nested object instead of backingClass.
                    if (node is RFCPropertyNode)
                    {

                        RFCPropertyNode propertyNode = (RFCPropertyNode)node;
                        String headerString = "";
                        // A section header row is added only when the nested object's type carries
                        // SubSectionPropertyAttribute; without it the nested rows are merged into
                        // the current list with no header.
                        SubSectionPropertyAttribute subHeaderAttribute = propertyNode.nodeValue.GetType().GetCustomAttribute<SubSectionPropertyAttribute>();
                        if (subHeaderAttribute != null)
                        {
                            headerString = subHeaderAttribute.headerString;
                            // The attribute's string is first tried as a property name on the
                            // nested object. For example, headerString "Name" with a Name property
                            // returning "Pump A" gives the header "Pump A"; if no such property
                            // exists, the attribute text itself is shown.
                            PropertyInfo propertyInfo = propertyNode.nodeValue.GetType().GetProperty(headerString);
                            if (propertyInfo != null)
                            {
                                // ToString is called on the property value directly, so the named
                                // property must not return null.
                                headerString = propertyInfo.GetValue(propertyNode.nodeValue).ToString();
                            }
                            // The header row is tied to the parent backingClass, not the nested
                            // object.
                            dataGridContents.Add(new DataGridHeaderDisplayProperty(backingClass, headerString));
                        }

                        // Recursion passes the tree's isReadOnly, not this method's parameter, and
                        // switches the backing class to the nested object so its leaf names
                        // resolve against the nested type.
                        dataGridContents.AddRange(GetDataGridContentsFromSubTree(propertyNode.nodeValue, propertyTree, propertyTree.isReadOnly));
                    }
                    else if (node is RFCIDNode)
                    {

                        RFCIDNode idNode = (RFCIDNode)node;
                        // A branch that is only a string ID acts as a labelled group: it adds a
                        // header with that text and keeps the same backing class for its children.
                        dataGridContents.Add(new DataGridHeaderDisplayProperty(backingClass, idNode.nodeValue));
                        // The children of a string-ID group are looked up on the same object as
                        // the group itself.
                        dataGridContents.AddRange(GetDataGridContentsFromSubTree(backingClass, propertyTree, propertyTree.isReadOnly));
                    }
                }
                else
                {
                    // The pair check must come before the plain RFCIDNode check, because
                    // RFCIDNodePair derives from RFCIDNode and would otherwise be handled as a
                    // single property.
                    if (node is RFCIDNodePair)
                    {
                        //  If our parent node is not the root node (e.g. we are NOT at a subsection level 
                        //  configuration)
                        Boolean indent = !propertyTree.IsParentNodeRoot();

                        // The pair's own nodeValue names the primary property and SecondaryNode
                        // names the partner; the as-cast to RFCIDNode always succeeds for a pair.
                        RFCIDNodePair pairNode = (RFCIDNodePair)node;
                        RFCIDNode primaryIDNode     = node as RFCIDNode;
                        RFCIDNode secondaryIDNode   = pairNode.SecondaryNode;

                        // Property names are resolved by reflection on the runtime type of
                        // backingClass, so a misspelled ID in buildTree shows up only at run time.
                        PropertyInfo primaryPropInfo    = backingClass.GetType().GetProperty(primaryIDNode.nodeValue);
                        PropertyInfo secondaryPropInfo  = backingClass.GetType().GetProperty(secondaryIDNode.nodeValue);

                        ILockableProperty lockableProperty = backingClass as ILockableProperty;
                        PropertyLocker locker = lockableProperty != null ? lockableProperty.Locker : new PropertyLocker();
                        // When either name does not resolve, a header row showing the primary ID
                        // text is added in place of an editor. When both resolve but the types do
                        // not match, nothing is added.
                        if (primaryPropInfo != null && secondaryPropInfo != null)
                        {
                            //  Grab the display atttributes
                            DisplayPropertyAttribute primaryDisplayAttribute;
                            primaryDisplayAttribute     = primaryPropInfo.GetCustomAttribute<DisplayPropertyAttribute>();

                            // Only a double paired with an ICommand-typed property is shown, as a
                            // value with a button. The display attribute is read without a null
                            // check, so the primary property must carry DisplayPropertyAttribute.
                            if (primaryPropInfo.PropertyType == typeof(double) && 
                                typeof(ICommand).IsAssignableFrom(secondaryPropInfo.PropertyType))
                            {
                                dataGridContents.Add(new DataGridDoubleWithCommandDisplayProperty(backingClass,
                                                         GenerateHeaderString(primaryDisplayAttribute, indent),
                                                         primaryPropInfo, secondaryPropInfo, 
                                                         _regenerationAction, primaryDisplayAttribute.rangeString, isReadOnly));
                            }
                        }
                        else
                        {
                            //  Show the error part of this thingy
                            dataGridContents.Add(new DataGridHeaderDisplayProperty(backingClass, primaryIDNode.nodeValue));
                        }
                    }
                    else if (node is RFCIDNode)
                    {
                        //  If our parent node is not the root node (e.g. we are NOT at a subsection level 
                        //  configuration)
                        Boolean indent = !propertyTree.IsParentNodeRoot();

                        RFCIDNode idNode        = node as RFCIDNode;
                        // The property type chosen below decides the row class, and with it the
                        // editor template that GeneratingPropertyTemplateSelector picks.
                        PropertyInfo propInfo   = backingClass.GetType().GetProperty(idNode.nodeValue);

                        ILockableProperty lockableProperty = backingClass as ILockableProperty;
                        PropertyLocker locker = lockableProperty != null ? lockableProperty.Locker : new PropertyLocker();
                        if (propInfo != null)
                        {
                            //  Grab the display atttributes
                            DisplayPropertyAttribute displayAttribute;
                            // Every branch below passes this attribute to GenerateHeaderString,
                            // which reads it without a null check, so any property that matches a
                            // branch needs DisplayPropertyAttribute.
                            displayAttribute = propInfo.GetCustomAttribute<DisplayPropertyAttribute>();

                            // ICommand is tested first, so a command-typed property becomes a link
                            // row whatever else it implements.
                            if (typeof(ICommand).IsAssignableFrom(propInfo.PropertyType))
                            {
                                dataGridContents.Add(new DataGridLinkDisplayProperty(backingClass,
                                                         GenerateHeaderString(displayAttribute, indent),
                                                         propInfo, _regenerationAction));
                            }
                            else if (propInfo.PropertyType == typeof(double))
                            {
                                // Of the single-property rows, only doubles receive isReadOnly, so
                                // read-only applies to double editors only; the attribute's
                                // rangeString is passed on for the row to use.
                                dataGridContents.Add(new DataGridDoubleDisplayProperty(backingClass, 
                                                         GenerateHeaderString(displayAttribute, indent),
                                                         propInfo, _regenerationAction, displayAttribute.rangeString, isReadOnly));
                            }
                            else if (propInfo.PropertyType == typeof(Boolean))
                            {
                                // A ComboPropertyAttribute turns a bool into a drop-down over the
                                // attribute's enum type; without it a plain bool row is used.
                                ComboPropertyAttribute comboAttribute = propInfo.GetCustomAttribute<ComboPropertyAttribute>();
                                if (comboAttribute != null)
                                {
                                    dataGridContents.Add(new DataGridBoolComboDisplayProperty(backingClass,
                                                         GenerateHeaderString(displayAttribute, indent),
                                                         propInfo, _regenerationAction,
                                                         comboAttribute.comboEnum));
                                }
                                else
                                {
                                    dataGridContents.Add(new DataGridBoolDisplayProperty(backingClass,
                                                         GenerateHeaderString(displayAttribute, indent),
                                                         propInfo, _regenerationAction));
                                }
                            }
                            else if (propInfo.PropertyType == typeof(int))
                            {
                                // An int with a combo attribute is shown through the attribute's
                                // enum type; otherwise it gets a numeric row with the attribute's
                                // rangeString.
                                ComboPropertyAttribute comboAttribute = propInfo.GetCustomAttribute<ComboPropertyAttribute>();
                                if (comboAttribute != null)
                                {
                                    dataGridContents.Add(new DataGridIntComboDisplayProperty(backingClass,
                                                         GenerateHeaderString(displayAttribute, indent),
                                                         propInfo, _regenerationAction,
                                                         comboAttribute.comboEnum));
                                }
                                else
                                {
                                    dataGridContents.Add(new DataGridIntDisplayProperty(backingClass, 
                                                         GenerateHeaderString(displayAttribute, indent),
                                                         propInfo, _regenerationAction, displayAttribute.rangeString));
                                }
                            }

                            else if (propInfo.PropertyType.IsEnum)
                            {
                                // Enum properties without a ComboPropertyAttribute add no row at
                                // all.
                                ComboPropertyAttribute comboAttribute = propInfo.GetCustomAttribute<ComboPropertyAttribute>();
                                if (comboAttribute != null)
                                {
                                    dataGridContents.Add(new DataGridEnumComboDisplayProperty(backingClass,
                                                         GenerateHeaderString(displayAttribute, indent),
                                                         propInfo, _regenerationAction,
                                                         comboAttribute.comboEnum));
                                }
                            }
                            else if (propInfo.PropertyType == typeof(String))
                            {
                                // String is tested before the IEnumerable branch below; since
                                // string implements IEnumerable, reversing the order would send
                                // strings to the list-combo path.
                                dataGridContents.Add(new DataGridStringDisplayProperty(backingClass, 
                                                         GenerateHeaderString(displayAttribute, indent),
                                                         propInfo, _regenerationAction));
                            }
                            else if (propInfo.PropertyType == typeof(Vector3D))
                            {
                                // Vector3D values get their own coordinate row.
                                dataGridContents.Add(new DataGridVectorDisplayProperty(backingClass,
                                                         GenerateHeaderString(displayAttribute, indent),
                                                         propInfo, _regenerationAction));
                            }
                            else if (typeof(System.Collections.IEnumerable).IsAssignableFrom(propInfo.PropertyType))
                            {
                                // Other enumerable properties are shown only when marked with
                                // ListComboPropertyAttribute, whose four members say which list,
                                // display, source and target properties the combo uses.
                                ListComboPropertyAttribute comboAttribute = propInfo.GetCustomAttribute<ListComboPropertyAttribute>();
                                if (comboAttribute != null)
                                {
                                    dataGridContents.Add(new DataGridListComboDisplayProperty(backingClass,
                                                                     GenerateHeaderString(displayAttribute, indent), propInfo,
                                                                     _regenerationAction,
                                                                     comboAttribute.propToAssignTo,
                                                                     comboAttribute.propToDisplay,
                                                                     comboAttribute.listType,
                                                                     comboAttribute.propToAssignFrom));
                                }
                            }
                        }
                        else
                        {
                            //  Show the error part of this thingy
                            dataGridContents.Add(new DataGridHeaderDisplayProperty(backingClass, idNode.nodeValue));
                        }
                    }
                }
            }

            // Types that match none of the branches are silently left out of the list.
            return dataGridContents;

        }

        /// <summary>
        /// Method which generates the DataTemplate for a given header attribute
        /// </summary>
        /// <param name="dAttribute">Actual display properties and info for display</param>
        /// <returns>The dynamically generated header string template</returns>
        protected DataTemplate GenerateHeaderTemplateForDisplayProperty(DisplayPropertyAttribute dAttribute)
        {
            // The header is never indented and uses the instance units. Its text is fixed into the
            // template when it is built, not bound, so a later units change needs a new template.
            String headerString = GenerateHeaderString(dAttribute, false);
            //  Generate the headerstring template dynamically
            DataTemplate headerTemplate = new DataTemplate();

            // FrameworkElementFactory describes the visual tree, and WPF instantiates a fresh
            // StackPanel and TextBlock each time the template is applied.
            FrameworkElementFactory headerStackPanelFactory = new FrameworkElementFactory(typeof(StackPanel));
            headerStackPanelFactory.SetValue(StackPanel.OrientationProperty, Orientation.Vertical);

            FrameworkElementFactory headerTemplateFactory = new FrameworkElementFactory(typeof(TextBlock));
            // The TextBlock is set to a constant string rather than a binding.
            headerTemplateFactory.SetValue(TextBlock.TextProperty, headerString);
            headerStackPanelFactory.AppendChild(headerTemplateFactory);

            headerTemplate.VisualTree = headerStackPanelFactory;

            return headerTemplate;
        }

        /// <summary>
        /// Method which returns the generated string for a given display property attribute
        /// </summary>
        /// <param name="dAttribute">Attribute describing backing property</param>
        /// <param name="indentString">Whether or not to 'indent' the string to generate 'hierarchy'</param>
        protected String GenerateHeaderString(DisplayPropertyAttribute dAttribute, Boolean indentString)
        {
            // Instance rows always use the units given to the constructor, whereas the static
            // tooltip path passes units explicitly.
            return GenerateHeaderString(dAttribute, _units, indentString);
        }

        /// <summary>
        /// Method which returns the generated string for a given display property
        /// attribute and a given set of units
        /// </summary>
        /// <param name="dAttribute">Attribute which defines the display string and unit type, if any</param>
        /// <param name="units">Units which will be the 'basis' for display</param>
        /// <param name="indentString">Whether or not this string should be 'indented', that is, from being the parent of another
        /// header string it displays in a smaller setting</param>
        /// <returns>Full header string, with units!</returns>
        protected static String GenerateHeaderString(DisplayPropertyAttribute dAttribute, Units units, Boolean indentString)
        {
            // The indent is three leading spaces. For example, displayString "Length" with indent
            // true and unitType 0 gives "   Length".
            String headerString = (indentString ? "   " : "") + dAttribute.displayString;
            // A unitType of zero means no unit suffix is added, and nothing is looked up in Units.
            if (dAttribute.unitType != 0)
            {
                // The suffix comes from the pattern " (%u)" with "%u" as the token given to
                // Units.GetStringWithUnit, asking for the long label form for this unit type in
                // the given units.
                String unitString = Units.GetStringWithUnit(" (%u)",
                                                            (UnitType)dAttribute.unitType,
                                                            units,
                                                            "%u",
                                                            Units.LabelLength.LONG);

                headerString += unitString;
            }

            return headerString;
        }

        /// <summary>
        /// Method which returns the generated string for a given display property
        /// attribute and a given set of units
        /// </summary>
        /// <param name="pi">Property info for this node of the backing tree</param>
        /// <param name="units">Units which will be the 'basis' for display</param>
        /// <returns>Full header string, with units!</returns>
        public static String GetHeaderStringForNode(PropertyInfo pi, Units units)
        {
            // This is used for tooltip headers, where a property without DisplayPropertyAttribute
            // is still shown rather than skipped.
            DisplayPropertyAttribute dAttribute = pi.GetCustomAttribute<DisplayPropertyAttribute>();
            if (dAttribute != null)
            {

                return GenerateHeaderString(dAttribute, units, indentString:false);
            }

            // With no attribute, the raw reflection property name is the header.
            return pi.Name;
            
        }

        public static String GetValueStringForNode(PropertyInfo pi, IRFCProperty backingClass)
        {
            // Each branch formats one property type for read-only tooltip text; a branch that does
            // not return falls through to the ToString call at the end.
            if (pi.PropertyType == typeof(double))
            {
                // The "g6" format keeps six significant digits: 3.14159265 becomes "3.14159" and
                // 1234567.0 becomes "1.23457E+06".
                return String.Format("{0:g6}", (double)pi.GetValue(backingClass));
            }
            else if (pi.PropertyType == typeof(bool))
            {
                ComboPropertyAttribute comboAttribute = pi.GetCustomAttribute<ComboPropertyAttribute>();
                if (comboAttribute != null)
                {
                    Object value = pi.GetValue(backingClass);
                    if (value is bool)
                    {
                        // The converter's result is cast straight to String, so it must return a
                        // string for this combo enum.
                        return (String)(BoolComboEnumStringConverter.Convert(value, comboAttribute.comboEnum));
                    }
                }
                else
                {
                    // Plain bools read "Yes" or "No".
                    return ((Boolean)pi.GetValue(backingClass) == true ? "Yes" : "No");
                }
            }
            else if (pi.PropertyType == typeof(int))
            {
                ComboPropertyAttribute comboAttribute = pi.GetCustomAttribute<ComboPropertyAttribute>();
                if (comboAttribute != null)
                {
                    Object value = pi.GetValue(backingClass);
                    if (value is int)
                    {
                        // The stored int is mapped onto the combo's enum type with Enum.ToObject;
                        // for example, 2 becomes the member whose value is 2, and its description
                        // is returned.
                        return EnumViewConverter.GetEnumDescription((Enum)Enum.ToObject(comboAttribute.comboEnum, (int)value));
                    }
                }
                else
                {
                    // The "d" format writes the integer with no grouping, for example 42 as "42".
                    return String.Format("{0:d}", (int)pi.GetValue(backingClass));
                }
            }
            else if (pi.PropertyType.IsEnum)
            {
                ComboPropertyAttribute comboAttribute = pi.GetCustomAttribute<ComboPropertyAttribute>();
                if (comboAttribute != null)
                {
                    Object value = pi.GetValue(backingClass);
                    if (value is Enum)
                    {
                        // Enum properties without a combo attribute skip this branch and fall
                        // through to ToString, which gives the member name.
                        return EnumViewConverter.GetEnumDescription((Enum)value);
                    }
                }
            }
            else if (pi.PropertyType == typeof(String))
            {
                // This may return null for a null string; GetDataTipContentsFromSubTree drops such
                // entries.
                return (String)pi.GetValue(backingClass);
            }
            else if (typeof(System.Collections.IEnumerable).IsAssignableFrom(pi.PropertyType))
            {
                ListComboPropertyAttribute comboAttribute = pi.GetCustomAttribute<ListComboPropertyAttribute>();
                if (comboAttribute != null)
                {
                    // A throwaway list-combo row is built only to reuse its GetString formatting.
                    // No header or regeneration action is given, so GetString must not depend on
                    // them; an unmarked enumerable falls through to ToString.
                    DataGridListComboDisplayProperty dummyProperty =
                        new DataGridListComboDisplayProperty(backingClass,
                                                             null,
                                                             pi,
                                                             null,
                                                             comboAttribute.propToAssignTo,
                                                             comboAttribute.propToDisplay,
                                                             comboAttribute.listType,
                                                             comboAttribute.propToAssignFrom);

                    return dummyProperty.GetString();
                }
            }
            //  Default to ToString call
            return pi.GetValue(backingClass).ToString();
        }

        public static HeaderDataTipProperty GetDataTipList(IRFCProperty backingClass, String propertyName)
        {
            // A null backing class yields null, which GetDataTipFromProperty checks before
            // building XAML.
            if (backingClass != null)
            {
                //  Make sure we don't have an unacceptable property name for xml!
                if (!IsStringSafeForXaml(propertyName))
                {
                    // The title is escaped here because it is later inserted unquoted as Label
                    // content in the generated XAML.
                    propertyName = GetSafeXamlStringFromString(propertyName);
                }

                // This is the same build, filter and reset order as GenerateDataGrid, but with the
                // DATATIP filter, so tooltips can show a different set of nodes than the dialog
                // grid.
                RFCPropertyTree propertyTree = backingClass.buildTree();
                //  Set this tree's filter to the DATATIP filter
                propertyTree.SetFilter(eRFCPropertyTreeFilters.DATATIP);
                //  Reset the tree to expose its root
                propertyTree.SetRootNodeAsCurrent();
                //   Get the properties from this point
                return new HeaderDataTipProperty(propertyName, GetDataTipContentsFromSubTree(backingClass, propertyTree));
            }
            return null;
        }

        public static List<DataTipProperty> GetDataTipContentsFromSubTree(IRFCProperty backingClass, RFCPropertyTree propertyTree)
        {
            // This mirrors GetDataGridContentsFromSubTree but builds a nested structure: sections
            // become HeaderDataTipProperty children instead of header rows in a flat list.
            List<DataTipProperty> dataGridContents = new List<DataTipProperty>();
            Type backingType = backingClass.GetType();

            // The cursor is advanced the same way as in the grid walker, so recursive calls
            // consume nested nodes from the shared tree before the sibling step.
            for (RFCTreeNode node = propertyTree.GetNextNodeInSubTree(); node != null; node = propertyTree.GetNextSiblingNode())
            {
                if (propertyTree.IsCurrentNodeBranch())
                {
                    if (node is RFCPropertyNode)
                    {

                        RFCPropertyNode propertyNode = (RFCPropertyNode)node;
                        String headerString = "";
                        SubSectionPropertyAttribute subHeaderAttribute = propertyNode.nodeValue.GetType().GetCustomAttribute<SubSectionPropertyAttribute>();
                        if (subHeaderAttribute != null)
                        {
                            headerString = subHeaderAttribute.headerString;
                            PropertyInfo propertyInfo = propertyNode.nodeValue.GetType().GetProperty(headerString);
                            if (propertyInfo != null)
                            {
                                headerString = propertyInfo.GetValue(propertyNode.nodeValue).ToString();
                            }
                            //  Make sure we don't have an unacceptable property name for xml!
                            if (!IsStringSafeForXaml(headerString))
                            {
                                headerString = GetSafeXamlStringFromString(headerString);
                            }

                            // The nested list is built by recursion before the header object is
                            // created, so the cursor has already passed the whole subsection when
                            // the loop advances.
                            dataGridContents.Add(new HeaderDataTipProperty(headerString, 
                                                                           GetDataTipContentsFromSubTree(propertyNode.nodeValue, propertyTree)));
                        }
                        else
                        {
                            // The nested object's entries are merged into this level without a
                            // heading.
                            dataGridContents.AddRange(GetDataTipContentsFromSubTree(propertyNode.nodeValue, propertyTree));
                        }

                    }
                    else if (node is RFCIDNode)
                    {
                        RFCIDNode idNode = (RFCIDNode)node;

                        // A string-ID branch becomes a heading whose entries are still resolved
                        // against the current backing class.
                        dataGridContents.Add(new HeaderDataTipProperty(idNode.nodeValue, 
                                                                       GetDataTipContentsFromSubTree(backingClass, propertyTree)));
                    }
                }
                else
                {

                    // A pair node is also an RFCIDNode, so here only its primary property is shown
                    // and SecondaryNode is ignored.
                    if (node is RFCIDNode)
                    {

                        RFCIDNode idNode = (RFCIDNode)node;
                        // Unresolved names are skipped silently in tooltips, unlike the grid,
                        // which shows a header row naming the ID.
                        PropertyInfo propInfo = backingType.GetProperty(idNode.nodeValue);
                        if (propInfo != null)
                        {
                            // A null value string, for example from a null string property or an
                            // unmatched combo value, drops the whole entry.
                            String propertyValueString = GetValueStringForNode(propInfo, backingClass);
                            // Values are escaped because they become Label content in the XAML
                            // text; for example, "a<b" would otherwise break parsing.
                            if (propertyValueString != null)
                            {
                                //  Make sure we don't have an unacceptable property name for xml!
                                if (!IsStringSafeForXaml(propertyValueString))
                                {
                                    propertyValueString = GetSafeXamlStringFromString(propertyValueString);
                                }

                                // Tooltip headers take the backing class's units for any unit
                                // label.
                                String propertyHeaderString = GetHeaderStringForNode(propInfo, backingClass.PropertyUnits);
                                // GetHeaderStringForNode falls back to the property name, so the
                                // null check here is only a guard before escaping.
                                if (propertyHeaderString != null && !IsStringSafeForXaml(propertyHeaderString))
                                {
                                    propertyHeaderString = GetSafeXamlStringFromString(propertyHeaderString);
                                }

                                // Each leaf becomes one header/value pair, which
                                // DataTipFromSubList renders as one two-column grid row.
                                dataGridContents.Add(new ValueDataTipProperty(propertyHeaderString, propertyValueString));
                            }
                        }
                    }
                }
            }
            return dataGridContents;
        }

        public static FrameworkElement GetDataTipFromProperty(IRFCProperty property, String propertyName)
        {
            if (property != null)
            {
                // The tree is walked and escaped before any XAML is written, so a null result from
                // GetDataTipList means no tooltip.
                HeaderDataTipProperty dataTip = GetDataTipList(property, propertyName);
                if (dataTip == null)
                    return null;
                // The capacities are only starting sizes; each StringBuilder grows as rows are
                // added.
                StringBuilder returnXaml = new StringBuilder(650);
                StringBuilder grid_xaml = new StringBuilder("<Grid xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'>", 250);
                grid_xaml.Append("<Grid.ColumnDefinitions><ColumnDefinition Width=\"auto\" /><ColumnDefinition Width=\"auto\" /></Grid.ColumnDefinitions>");
                grid_xaml.Append("<Grid.RowDefinitions>");
                // Row numbers start at -1 so that the pre-increment for the title gives row 0.
                // After the recursion, num_rows holds the last row index used.
                Int32 num_rows      = -1;
                Int32 current_level = 0;
                StringBuilder grid_content = new StringBuilder(400);

                //  Append the title of the mouseover thingy
                grid_content.Append(String.Format("<Label Grid.Row=\"{0}\" Margin=\"{1},0,0,0\" " +
                                                         "FontWeight=\"Bold\" FontSize=\"{2}\" " +
                                                         "Style=\"{{StaticResource TStyle}}\">{3}</Label>\n",
                                                         ++num_rows, 0, 16, dataTip.headerString));
                // The row count is known only after the recursion, so the content is built in its
                // own builder and appended after the row definitions.
                DataTipFromSubList(ref grid_content, dataTip, ref current_level, ref num_rows);

                // Generate # of rows dynamically
                for (Int32 rowCount = 0; rowCount <= num_rows; rowCount++)
                {
                    // The loop runs from 0 through num_rows inclusive, one auto-height row per
                    // index; a title with three entries ends at num_rows 3 and gets four rows.
                    grid_xaml.Append("\n<RowDefinition Height=\"auto\" />");
                }
                grid_xaml.Append("</Grid.RowDefinitions>");
                grid_xaml.Append("<Grid.Resources>");
                // The labels refer to TStyle, HStyle and VStyle as StaticResource keys, which
                // resolve from these Grid.Resources because every label is a child of this Grid.
                grid_xaml.Append("<Style TargetType=\"Label\" x:Key=\"TStyle\"><Setter Property=\"VerticalAlignment\" Value=\"Center\" /><Setter Property= \"Foreground\" Value=\"DarkSlateGray\"/><Setter Property=\"VerticalAlignment\" Value=\"Center\" /></Style>");
                grid_xaml.Append("<Style TargetType=\"Label\" x:Key=\"HStyle\"><Setter Property=\"VerticalAlignment\" Value=\"Center\" /><Setter Property= \"Foreground\" Value=\"DarkBlue\"/><Setter Property=\"VerticalAlignment\" Value=\"Center\" /></Style>");
                grid_xaml.Append("<Style TargetType=\"Label\" x:Key=\"VStyle\"><Setter Property=\"VerticalAlignment\" Value=\"Center\" /></Style>");
                grid_xaml.Append("</Grid.Resources>");
                
                returnXaml.Append(grid_xaml);
                returnXaml.Append(grid_content);

                returnXaml.Append("</Grid>");

                // The text is UTF-8 encoded and parsed by XamlReader.Load. Any unescaped markup
                // character in a header or value would make parsing throw here, which is why the
                // walkers escape strings first.
                return (FrameworkElement)XamlReader.Load(new MemoryStream(Encoding.UTF8.GetBytes(returnXaml.ToString())));
            }

            return null;
        }

        public static Boolean IsStringSafeForXaml(String candidate)
        {
            // Only double quote, ampersand and the two angle brackets are treated as unsafe. A
            // null candidate throws on ToCharArray, so callers pass non-null strings.
            foreach (Char c in candidate.ToCharArray())
            {
                switch (c.ToString())
                {
                    case "\"":
                    case "&":
                    case "<":
                    case ">":
                        // The first unsafe character returns false without scanning the rest.
                        return false;
                }
            }

            return true;
        }

        public static String GetSafeXamlStringFromString(String unsafeString)
        {
            // Each character is copied through unchanged unless it is one of the four handled
            // ones; for example, "R&D <x>" becomes "R&amp;D &lt;x&gt;".
            String safeString = "";
            foreach (Char c in unsafeString.ToCharArray())
            {
                String cString = c.ToString();
                switch (c.ToString())
                {
                    case "<":
                        cString = "&lt;";
                        break;
                    case ">":
                        cString = "&gt;";
                        break;
                    case "&":
                        cString = "&amp;";
                        break;
                    case "\"":
                        cString = "&quot;";
                        break;
                }
                // Ampersand is mapped in the same single pass as the others, so entities produced
                // here are never escaped twice.
                safeString += cString;
            }
            return safeString;
        }

        protected static void DataTipFromSubList(ref StringBuilder grid_content, HeaderDataTipProperty tree, ref Int32 current_level, ref Int32 num_rows)
        {
            // The level rises on entry and falls on exit, so sibling sections share the same
            // indent. The ref parameter lets the caller's variable return to its starting value
            // after the call.
            current_level++;
            // Indentation is 8 units per level: direct entries of the title sit at margin 8, and
            // the next level at 16.
            Int32 currentMargin = 8;
            foreach (DataTipProperty property in tree.sectionList)
            {
                if (property is ValueDataTipProperty)
                {
                    // Each value entry takes one new row, holding its header label in column 0 and
                    // its value in column 1.
                    num_rows++;
                    grid_content.Append(String.Format("<Label Grid.Row=\"{0}\" Margin=\"{1},0,0,0\" Style=\"{{StaticResource HStyle}}\">{2}:</Label>\n", 
                                                      num_rows, current_level * currentMargin, 
                                                      (property as ValueDataTipProperty).headerString));
                    grid_content.Append(String.Format("<Label Grid.Row=\"{0}\" Grid.Column=\"1\" Margin=\"8,0\" Style=\"{{StaticResource VStyle}}\">{1}</Label>\n", 
                                                      num_rows, (property as ValueDataTipProperty).valueString));
                }
                else if (property is HeaderDataTipProperty)
                {
                    // The heading font shrinks with depth as Max(10, 14 - level): 13 at level 1
                    // and 12 at level 2, floored at 10 from level 4 on.
                    num_rows++;
                    grid_content.Append(String.Format("<Label Grid.Row=\"{0}\" Margin=\"{1},0,0,0\" " +
                                                      "FontWeight=\"Bold\" FontSize=\"{2}\" " +
                                                      "Style=\"{{StaticResource HStyle}}\">{3}</Label>\n",
                                                      num_rows, current_level * currentMargin, 
                                                      Math.Max(10, 14 - current_level), 
                                                      (property as HeaderDataTipProperty).headerString));

                    // Recursion shares num_rows by reference, so nested rows keep counting in
                    // sequence within the single grid.
                    DataTipFromSubList(ref grid_content, (property as HeaderDataTipProperty), ref current_level, ref num_rows);
                }
            }
            // This restores the level for the caller's next sibling.
            current_level--;
        }

    }

    /// <summary>
    /// Custom data template selector to conditionally select the proper data tips for datagrid
    /// property editing
    /// </summary>
    public class GeneratingPropertyTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Picks the value-column editor template by the runtime type of the row that
        /// GetDataGridContentsFromSubTree created.
        /// </summary>
        public override DataTemplate SelectTemplate(Object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;

            if(element != null && item != null && item is DataGridDisplayProperty)
            {
                // The command-variant check sits inside the double branch, so it is reached only
                // for items that are also DataGridDoubleDisplayProperty.
                if(item is DataGridDoubleDisplayProperty)
                {
                    // This more specific test must stay ahead of the plain double return below, or
                    // the button template would never be chosen.
                    if (item is DataGridDoubleWithCommandDisplayProperty)
                    {
                        return element.FindResource("doubleWithButtonPropertyTemplate") as DataTemplate;
                    }
                    return element.FindResource("doublePropertyTemplate") as DataTemplate;
                }
                else if (item is DataGridBoolComboDisplayProperty ||
                         item is DataGridIntComboDisplayProperty ||
                         item is DataGridEnumComboDisplayProperty)
                {
                    // The three combo row kinds share one template.
                    return element.FindResource("comboPropertyTemplate") as DataTemplate;
                }
                else if (item is DataGridListComboDisplayProperty)
                {
                    return element.FindResource("comboListPropertyTemplate") as DataTemplate;
                }                
                else if(item is DataGridHeaderDisplayProperty)
                {
                    // Section headers get a template here too, so header rows can be placed in the
                    // same column as editable rows.
                    return element.FindResource("headerPropertyTemplate") as DataTemplate;
                }
                else if (item is DataGridLinkDisplayProperty)
                {
                    return element.FindResource("linkPropertyTemplate") as DataTemplate;
                }
                else if (item is DataGridBoolDisplayProperty)
                {
                    return element.FindResource("boolPropertyTemplate") as DataTemplate;
                }
                else if (item is DataGridIntDisplayProperty)
                {
                    return element.FindResource("intPropertyTemplate") as DataTemplate;
                }
                else if (item is DataGridStringDisplayProperty)
                {
                    return element.FindResource("stringPropertyTemplate") as DataTemplate;
                }
                else if (item is DataGridVectorDisplayProperty)
                {
                    return element.FindResource("coordinatePropertyTemplate") as DataTemplate;
                }
            }
 	        // Rows of any other type, and null items or containers that are not FrameworkElements,
 	        // get the base result, which is null by default.
 	        return base.SelectTemplate(item, container);
        }
    }

    /// <summary>
    /// Custom data template selector to conditionally select the proper headers / labels for datagrid
    /// property editing
    /// </summary>
    public class GeneratingPropertyHeaderTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Picks the label-column template: section rows differ from every other row type.
        /// </summary>
        public override DataTemplate SelectTemplate(Object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;

            if (element != null && item != null && item is DataGridDisplayProperty)
            {
                // FindResource throws if the key is missing from the visible resource scope, so
                // both keys must be defined where the grid is used.
                if (item is DataGridHeaderDisplayProperty)
                {
                    return element.FindResource("sectionHeaderTemplate") as DataTemplate;
                }
                else
                {
                    return element.FindResource("propertyHeaderTemplate") as DataTemplate;
                }
            }
            // Non-row items and non-FrameworkElement containers get the base selector's default.
            return base.SelectTemplate(item, container);
        }
    }

    /// <summary>
    /// An abstract base with a protected constructor, so only the value and header kinds can be
    /// created; DataTipFromSubList tells them apart with type tests.
    /// </summary>
    public abstract class DataTipProperty
    {
        protected DataTipProperty()
        {
            ;
        }
    }

    public class ValueDataTipProperty : DataTipProperty
    {
        /// <summary>
        /// These strings are already escaped by the walker and are placed into the generated XAML
        /// as they are.
        /// </summary>
        public String headerString { get; }
        public String valueString { get; }

        public ValueDataTipProperty(String propertyHeaderString, String propertyValueString)
        {
            headerString    = propertyHeaderString;
            valueString     = propertyValueString;
        }

    }


    /// <summary>
    /// A heading with child entries; GetDataTipList uses one as the root, whose headerString
    /// becomes the tooltip title.
    /// </summary>
    public class HeaderDataTipProperty : DataTipProperty
    {
        public String headerString { get; }
        /// <summary>
        /// An empty list is allowed; the heading still takes one row, with nothing under it.
        /// </summary>
        public List<DataTipProperty> sectionList { get; }

        public HeaderDataTipProperty(String propertyHeaderString, List<DataTipProperty> propertySectionList)
        {
            headerString    = propertyHeaderString;
            sectionList     = propertySectionList;
        }

    }
}
