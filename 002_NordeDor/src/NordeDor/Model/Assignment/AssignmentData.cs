/*
 * One user assignment: a name, the plugin it runs and that plugin's property values. The Plugin
 * object is skipped by XML and JSON, so only PluginType's full name is saved and must be resolved
 * back to a Plugin after loading; CallPlugins skips assignments whose Plugin is null.
 */
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace NordeDor.Model.Assignment
{
    public class AssignmentData
    {
        private Plugin.Plugin _plugin;

        public string Name { get; set; }

        [XmlIgnore]
        [JsonIgnore]
        public Plugin.Plugin Plugin
        {
            get { return _plugin; }
            set
            {
                _plugin = value;
                if (value != null)
                {
                    // Setting a plugin keeps PluginType in step; setting null leaves the old
                    // PluginType in place.
                    PluginType = value.PluginType.FullName;
                }
            }
        }

        public string PluginType { get; set; }

        public CustomPropertiesCollection CustomProperties { get; set; } = new CustomPropertiesCollection();
    }
}
