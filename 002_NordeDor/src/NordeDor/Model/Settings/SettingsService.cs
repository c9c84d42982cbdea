/*
 * Loads Settings from Settings.xml in the roaming app data folder when the file exists, and keeps
 * the defaults otherwise. Save writes it back. Replacing the settings goes through MvvmLight's
 * Set, which raises PropertyChanged.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using GalaSoft.MvvmLight;

namespace NordeDor.Model.Settings
{
    /// <summary>
    /// The settings, kept as XML beside the assignments in the app data folder.
    /// </summary>
    public class SettingsService : ViewModelBase, ISettingsService
    {
        /// <summary>
        /// The path resolves to the app data folder, then NordeDor, then Settings.xml.
        /// </summary>
        private readonly string _SettingsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\NordeDor", "Settings.xml");
        private readonly XmlSerializer _Serializer = new XmlSerializer(typeof(Settings));
        private Settings _settings = new Settings();

        public SettingsService()
        {
            if (File.Exists(_SettingsFile))
            {
                using (var stream = File.OpenRead(_SettingsFile))
                {
                    // A malformed file makes Deserialize throw here, inside the constructor.
                    Settings = (Settings)_Serializer.Deserialize(stream);
                }
            }
        }

        public Settings Settings
        {
            get { return _settings; }
            // Set raises PropertyChanged only when the new value differs.
            private set { Set(ref _settings, value); }
        }

        public void Save()
        {
            // Creates the folder first, because File.Create fails without it.
            Directory.CreateDirectory(Path.GetDirectoryName(_SettingsFile));
            // File.Create truncates any existing file before the XML is written.
            using (var stream = File.Create(_SettingsFile))
            {
                _Serializer.Serialize(stream, Settings);
            }
        }

        public void Reset()
        {
            // Changes only the settings in memory; Save must be called to persist them.
            Settings = new Settings();
        }
    }
}
