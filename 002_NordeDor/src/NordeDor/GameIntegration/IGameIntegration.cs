/*
 * The contract GameIntegrationService uses. It sets SettingsService, calls ResetDefaultAssignments
 * when no settings were loaded, calls IsEnabled and then Init with the stats server port, and
 * passes each post with a matching endpoint to ReceivedState. App calls UnInit on exit.
 */
using System.Collections.Generic;
using NordeDor.Model.Assignment;
using NordeDor.Model.Plugin;
using NordeDor.Model.Settings;

namespace NordeDor.GameIntegration
{
    public interface IGameIntegration
    {
        string Name { get; }

        /// <summary>
        /// Posts whose endpoint equals this string are routed to this game.
        /// </summary>
        string Endpoint { get; }

        string SettingsPrefix { get; }

        IPluginService PluginService { get; }

        IAssignmentService AssignmentService { get; }

        ISettingsService SettingsService { get; set; }

        /// <summary>
        /// The values that the game's GetValue knows, with their display names.
        /// </summary>
        Dictionary<string, string> Values { get; set; }

        void Init(int port);

        bool IsEnabled();

        void ReceivedState(GameStatEventArgs e);

        void ResetDefaultAssignments();

        void UnInit();
    }
}
