/*
 * Marks a plugin class; PluginService keeps only marked IPlugin types whose Game is empty or
 * matches, sorted by Order then Name.
 */
using System;

namespace NordeDor.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class NordedorColorPluginAttribute : Attribute
    {
        public string Name { get; set; }

        public string Game { get; set; }

        public int Order { get; set; }
    }
}
