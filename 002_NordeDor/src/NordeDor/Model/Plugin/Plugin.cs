/*
 * Describes a plugin type found by PluginService: its display name and Order come from its
 * attribute, together with the properties a user can set. CallPlugins creates instances from
 * PluginType.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace NordeDor.Model.Plugin
{
    public class Plugin
    {
        public Type PluginType { get; set; }

        public string Name { get; set; }

        public int Order { get; set; }

        /// <summary>
        /// The plugin's properties marked with [UserProperty].
        /// </summary>
        public List<PropertyInfo> CustomProperties { get; set; }
    }
}
