/*
 * Describes one group in the property list, built from one of three sources: a prepared tree node,
 * a backing object with a handler that regenerates its tree for a project, or a user-control data
 * template resource with its initial parameters.
 */
using System;
using System.Windows;

namespace LORRAVIA
{
    public class PropertyListItemGroup
    {
        public PropertyListItemGroup(string _name, string _iconSource, LORRAVIATreeNode _groupNode, Boolean _showSearchBox = false)
        {
            Name = _name;
            IconSource = _iconSource;
            groupNode = _groupNode;
            showSearchBox = _showSearchBox;
        }

        public PropertyListItemGroup(string _name, string _iconSource, IRFCProperty _groupBackingClass, regenerateTreeHandler _handler, Boolean _showSearchBox = false)
        {
            Name = _name;
            IconSource = _iconSource;
            groupBackingClass = _groupBackingClass;
            handler = _handler;
            showSearchBox = _showSearchBox;
        }

        /// <summary>
        /// This constructor leaves groupNode, groupBackingClass and handler null and always turns
        /// the search box off; each constructor leaves the other sources' properties null.
        /// </summary>
        public PropertyListItemGroup(string _name, string _iconSource, string userControlDataTemplateResource, object[] initParams)
        {
            Name = _name;
            IconSource = _iconSource;
            user_control_resource = userControlDataTemplateResource;
            intializing_parameters = initParams;
            showSearchBox = false;
        }

        public string Name { get; set; }
        public string IconSource { get; set; }
        public LORRAVIATreeNode groupNode { get; set; }
        public IRFCProperty groupBackingClass { get; set; }
        public regenerateTreeHandler handler { get; set; }
        public Boolean showSearchBox { get; set; }
        /// <summary>
        /// The handler takes an IStagedProject and returns a LORRAVIAPropertyTree for the group.
        /// </summary>
        public delegate LORRAVIAPropertyTree regenerateTreeHandler(IStagedProject proj);
        public string user_control_resource { get; set; }
        public object[] intializing_parameters { get; set; }
    }
}
