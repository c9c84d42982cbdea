/*
 * A key/value pair for a plugin property. The XmlInclude attributes name the value types
 * XmlSerializer must know, because CustomPropertiesCollection stores the values as object.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Corale.Colore.Core;
using NordeDor.Types;

namespace NordeDor.Model.Assignment
{
    [XmlInclude(typeof(Color))]
    [XmlInclude(typeof(KeyList))]
    [XmlInclude(typeof(MouseSideList))]
    [XmlInclude(typeof(MousepadSideList))]
    [XmlInclude(typeof(GameValue))]
    public class CustomProperty<T>
    {
        /// <summary>
        /// XmlSerializer needs this parameterless constructor.
        /// </summary>
        public CustomProperty()
        {
        }

        public CustomProperty(string key, T value)
        {
            Key = key;
            Value = value;
        }

        /// <summary>
        /// Key must equal a plugin property's name for PluginService.CallPlugins to apply the
        /// value.
        /// </summary>
        public string Key { get; set; }

        public T Value { get; set; }
    }

    public class CustomPropertiesCollection : List<CustomProperty<object>>
    {
    }
}
