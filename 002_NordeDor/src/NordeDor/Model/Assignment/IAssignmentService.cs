/*
 * A game's assignment list. AssignmentDidChange raises AssignmentChanged, which the integrations
 * use to replay their last state, and SettingsLoaded false makes GameIntegrationService import the
 * defaults.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;

namespace NordeDor.Model.Assignment
{
    public delegate void AssignmentChangedEventHandler(object sender, EventArgs e);

    public interface IAssignmentService
    {
        ObservableCollection<AssignmentData> Assignments { get; }

        event AssignmentChangedEventHandler AssignmentChanged;

        void AssignmentDidChange();

        void ImportJsonFromStream(Stream stream);

        bool SettingsLoaded { get; }
    }
}
