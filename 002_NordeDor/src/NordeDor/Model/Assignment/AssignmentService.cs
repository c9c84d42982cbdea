using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using NordeDor.GameIntegration;

namespace NordeDor.Model.Assignment
{
    public class AssignmentService : IAssignmentService
    {
        private string _ProfilePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\NordeDor";
        private string _ProfileName = "Assignments.xml";

        public event AssignmentChangedEventHandler AssignmentChanged;

        public void AssignmentDidChange()
        {
            if (!Directory.Exists(_ProfilePath))
            {
                Directory.CreateDirectory(_ProfilePath);
            }
            var xmlSerializer = new XmlSerializer(typeof(ObservableCollection<AssignmentData>));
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

        public AssignmentService(IGameIntegration gameIntegration)
        {
            this.GameIntegration = gameIntegration;
            var xmlSerializer = new XmlSerializer(typeof(ObservableCollection<AssignmentData>));
            if (File.Exists(Path.Combine(_ProfilePath, this.GameIntegration.SettingsPrefix + _ProfileName)))
            {
                using (var reader = new FileStream(Path.Combine(_ProfilePath, this.GameIntegration.SettingsPrefix + _ProfileName), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    try
                    {
                        var assignments = (ObservableCollection<AssignmentData>)xmlSerializer.Deserialize(reader);
                        foreach (var assignment in assignments)
                        {
                            if (string.IsNullOrEmpty(assignment.Name))
                            {
                                assignment.Name = "Default Assignment";
                            }
                            assignment.Plugin = gameIntegration.PluginService.GetPluginFromString(assignment.PluginType);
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
                        System.Windows.MessageBox.Show("Couldn't restore settings cause of incompatibility.");
                    }
                }
            }
        }

        public bool SettingsLoaded { get; set; }

        public IGameIntegration GameIntegration { get; set; }
    }
}
