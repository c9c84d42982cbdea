/*
 * Gives the designer one sample assignment whose plugin type is StaticColor's full name; import
 * does nothing and settings always count as loaded.
 */
using System.Collections.ObjectModel;
using System.IO;
using NordeDor.Model.Assignment;

namespace NordeDor.Design
{
    /// <summary>
    /// Sample assignments for the designer.
    /// </summary>
    public class DesignAssignmentService : IAssignmentService
    {
        public ObservableCollection<AssignmentData> Assignments { get; } = new ObservableCollection<AssignmentData>
        {
            new AssignmentData { Name = "Sample Assignment", PluginType = typeof(Plugins.StaticColor).FullName }
        };

        public event AssignmentChangedEventHandler AssignmentChanged;

        /// <summary>
        /// Raises AssignmentChanged for any subscribers; with none, nothing happens.
        /// </summary>
        public void AssignmentDidChange()
        {
            AssignmentChanged?.Invoke(this, System.EventArgs.Empty);
        }

        public void ImportJsonFromStream(Stream stream)
        {
        }

        public bool SettingsLoaded => true;
    }
}
