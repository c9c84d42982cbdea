/*
 * Offers the designer one Static Color plugin with no custom properties; calling plugins does
 * nothing.
 */
using System.Collections.Generic;
using NordeDor.Model.Assignment;
using NordeDor.Model.Plugin;

namespace NordeDor.Design
{
    /// <summary>
    /// Sample plugins for the designer.
    /// </summary>
    public class DesignPluginService : IPluginService
    {
        public List<Plugin> Plugins { get; } = new List<Plugin>
        {
            new Plugin { Name = "Static Color", PluginType = typeof(Plugins.StaticColor), CustomProperties = new List<System.Reflection.PropertyInfo>() }
        };

        public void CallPlugins(List<AssignmentData> assignments, GameStateData state)
        {
        }

        public Plugin GetPluginFromString(string typeName)
        {
            // Returns the single sample plugin whatever type name is asked for, so every
            // assignment resolves to it.
            return Plugins[0];
        }
    }
}
