/*
 * Keeps the list of assignments for one game integration and stores it as XML in the user's
 * application data folder. The file name is the integration's settings prefix plus a fixed name.
 * The constructor loads that file if it exists and repairs each entry, and sets SettingsLoaded
 * only when loading succeeds. AssignmentDidChange writes the current collection back and then
 * raises AssignmentChanged. ImportJsonFromStream replaces the entries in place from JSON, without
 * saving or raising the event.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Corale.Colore.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using NordeDor.GameIntegration;
using NordeDor.Types;

namespace NordeDor.Model.Assignment
{
    public class AssignmentService : IAssignmentService
    {
        /// <summary>
        /// Folder shared by every integration; the prefixed file name keeps each integration's
        /// assignments separate.
        /// </summary>
        private string _ProfilePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\NordeDor";
        private string _ProfileName = "Assignments.xml";

        public event AssignmentChangedEventHandler AssignmentChanged;

        /// <summary>
        /// Persists the collection and then notifies listeners, so handlers run only after the file
        /// has been written.
        /// </summary>
        public void AssignmentDidChange()
        {
            if (!Directory.Exists(_ProfilePath))
            {
                Directory.CreateDirectory(_ProfilePath);
            }
            var xmlSerializer = new XmlSerializer(typeof(ObservableCollection<AssignmentData>));
            // The XML is serialized into memory first and then copied into the file, which
            // FileMode.Create truncates or creates.
            using (var stream = new MemoryStream())
            {
                using (TextWriter writer = new StreamWriter(stream))
                {
                    xmlSerializer.Serialize(writer, Assignments);
                    using (var file = new FileStream(Path.Combine(_ProfilePath, this.GameIntegration.SettingsPrefix + _ProfileName), FileMode.Create, FileAccess.Write))
                    {
                        stream.WriteTo(file);
                    }
                }
            }
            AssignmentChanged?.Invoke(this, new EventArgs());
        }

        public ObservableCollection<AssignmentData> Assignments { get; set; } = new ObservableCollection<AssignmentData>();

        /// <summary>
        /// GameIntegration must be assigned first, because the profile path and the plugin lookups
        /// both read it.
        /// </summary>
        public AssignmentService(IGameIntegration gameIntegration)
        {
            this.GameIntegration = gameIntegration;
            var xmlSerializer = new XmlSerializer(typeof(ObservableCollection<AssignmentData>));
            if (File.Exists(Path.Combine(_ProfilePath, this.GameIntegration.SettingsPrefix + _ProfileName)))
            {
                // FileShare.ReadWrite lets the file be opened even while another handle has it
                // open for writing.
                using (var reader = new FileStream(Path.Combine(_ProfilePath, this.GameIntegration.SettingsPrefix + _ProfileName), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    try
                    {
                        var assignments = (ObservableCollection<AssignmentData>)xmlSerializer.Deserialize(reader);
                        foreach (var assignment in assignments)
                        {
                            // Entries with a missing or empty name get a fixed default name.
                            if (string.IsNullOrEmpty(assignment.Name))
                            {
                                assignment.Name = "Default Assignment";
                            }
                            // The plugin is looked up from its stored type string, since only that
                            // string is read from the XML.
                            assignment.Plugin = gameIntegration.PluginService.GetPluginFromString(assignment.PluginType);
                            // ToList snapshots the null-valued entries first, so removing them
                            // does not modify the collection while it is being enumerated.
                            var objs = assignment.CustomProperties.Where(custom => custom.Value == null).ToList();
                            foreach (var obj in objs)
                            {
                                assignment.CustomProperties.Remove(obj);
                            }
                        }
                        Assignments = assignments;
                        SettingsLoaded = true;
                    }
                    catch (Exception)
                    {
                        DispatchService.Invoke(() => System.Windows.MessageBox.Show("Couldn't restore settings cause of incompatibility."));
                    }
                }
            }
        }

        public bool SettingsLoaded { get; set; }

        /// <summary>
        /// Replaces the assignments with the JSON list read from the stream.
        /// </summary>
        public void ImportJsonFromStream(Stream stream)
        {
            // Type names embedded in the JSON are resolved by a binder given these six types,
            // keyed by their short Name.
            var serializer = JsonSerializer.Create(new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.Auto,
                Binder = new KnownTypesBinder
                {
                    KnownTypes = new[] { typeof(Color), typeof(KeyList), typeof(KeypadList), typeof(MouseSideList), typeof(MousepadSideList), typeof(GameValue) }
                        .ToDictionary(type => type.Name)
                },
                ContractResolver = ColorContractResolver.Instance,
                Converters = { new StringEnumConverter() }
            });
            var assignments = serializer.Deserialize<List<AssignmentData>>(new JsonTextReader(new StreamReader(stream)));
            // Clearing and refilling keeps the same collection instance, so anything observing
            // Assignments sees the changes. A deserialization error is thrown before this point
            // and leaves the current entries untouched.
            Assignments.Clear();
            foreach (var assignment in assignments)
            {
                assignment.Plugin = this.GameIntegration.PluginService.GetPluginFromString(assignment.PluginType);
                Assignments.Add(assignment);
            }
        }

        public IGameIntegration GameIntegration { get; set; }
    }
}
