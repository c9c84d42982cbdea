/*
 * Marks a class as a game integration; GameIntegration's constructor reads its Name, Endpoint and
 * SettingsPrefix, and GameIntegrationService creates every marked class.
 */
using System;

namespace NordeDor.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class GameIntegrationAttribute : Attribute
    {
        public GameIntegrationAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public string Endpoint { get; set; }

        public string SettingsPrefix { get; set; }

        public string ID { get; set; }
    }
}
