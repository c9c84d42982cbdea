/*
 * Finds a game's plugin types by reflection and runs assignments against a state. CallPlugins
 * keeps one plugin instance per assignment and recreates it when the assignment's plugin type
 * changes. It copies the saved property values onto the instance by name, converting them when
 * needed, sets the layer to the assignment's index and runs the plugin. A plugin that fails is
 * logged, and the remaining plugins still run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;
using NordeDor.Attributes;
using NordeDor.Model.Assignment;

namespace NordeDor.Model.Plugin
{
    public class PluginService : IPluginService
    {
        private readonly ILog _logger = LogManager.GetLogger(typeof(PluginService));
        /// <summary>
        /// Keyed by the AssignmentData object by reference, since it does not override Equals, so
        /// an instance keeps its own fields from state to state.
        /// </summary>
        private readonly Dictionary<AssignmentData, IPlugin> _instances = new Dictionary<AssignmentData, IPlugin>();

        /// <summary>
        /// The plugins of a game: the IPlugin classes whose Game is that game's name or empty.
        /// </summary>
        public PluginService(string game)
        {
            // Sorted by Order, then Name; e.g. Order 0 "B" comes before Order 1 "A".
            Plugins = Helper.LoadableTypes()
                .Where(type => !type.IsAbstract && typeof(IPlugin).IsAssignableFrom(type))
                .Select(type => new { type, attribute = type.GetCustomAttribute<NordedorColorPluginAttribute>() })
                .Where(a => a.attribute != null && (string.IsNullOrEmpty(a.attribute.Game) || a.attribute.Game == game))
                .OrderBy(a => a.attribute.Order).ThenBy(a => a.attribute.Name)
                .Select(a => new Plugin
                {
                    PluginType = a.type,
                    Name = a.attribute.Name,
                    Order = a.attribute.Order,
                    CustomProperties = a.type.GetProperties().Where(p => p.GetCustomAttribute<UserPropertyAttribute>() != null).ToList()
                })
                .ToList();
        }

        public List<Plugin> Plugins { get; }

        public void CallPlugins(List<AssignmentData> assignments, GameStateData state)
        {
            // The lock keeps calls from different threads, such as a server post and an
            // assignment-change replay, from running plugins at the same time.
            lock (_instances)
            {
                for (int i = 0; i < assignments.Count; i++)
                {
                    var assignment = assignments[i];
                    // Unresolved assignments are skipped but still take up an index.
                    if (assignment.Plugin == null)
                    {
                        continue;
                    }
                    // The layer is the assignment's index in the full list, so skipped assignments
                    // leave gaps.
                    Helper.CurrentLayer = i;
                    try
                    {
                        IPlugin plugin;
                        // A new instance is made when the assignment is new or its plugin type has
                        // changed.
                        if (!_instances.TryGetValue(assignment, out plugin) || plugin.GetType() != assignment.Plugin.PluginType)
                        {
                            plugin = (IPlugin)Activator.CreateInstance(assignment.Plugin.PluginType);
                            _instances[assignment] = plugin;
                        }
                        foreach (var customProperty in assignment.CustomProperties)
                        {
                            // Saved values whose key matches no [UserProperty] property, or that
                            // are null, are ignored.
                            var property = assignment.Plugin.CustomProperties.FirstOrDefault(p => p.Name == customProperty.Key);
                            var value = customProperty.Value;
                            if (property == null || value == null)
                            {
                                continue;
                            }
                            // Converts only values that are not already assignable and are
                            // IConvertible; e.g. a saved double 50 for an int property becomes 50.
                            // A failed conversion throws, the catch logs it, and that plugin does
                            // not run.
                            if (!property.PropertyType.IsInstanceOfType(value) && value is IConvertible)
                            {
                                value = Convert.ChangeType(value, property.PropertyType);
                            }
                            property.SetValue(plugin, value);
                        }
                        plugin.Run(state);
                    }
                    catch (Exception ex)
                    {
                        _logger.Error("Plugin of assignment " + assignment.Name + " failed.", ex);
                    }
                }
            }
        }

        public Plugin GetPluginFromString(string typeName)
        {
            // A null or unresolvable name matches no plugin, so null is returned.
            var type = typeName == null ? null : Helper.GetTypeByString(typeName);
            return Plugins.FirstOrDefault(p => p.PluginType == type);
        }
    }
}
