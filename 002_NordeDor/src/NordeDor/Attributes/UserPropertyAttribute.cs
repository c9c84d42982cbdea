/*
 * Marks a plugin property as user-settable; PluginService collects these properties and copies
 * assignment values onto them by name.
 */
using System;

namespace NordeDor.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class UserPropertyAttribute : Attribute
    {
        public string Display { get; set; }

        public string Description { get; set; }

        public string Game { get; set; }
    }
}
