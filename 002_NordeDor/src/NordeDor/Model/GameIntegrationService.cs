/*
 * Builds every class marked [GameIntegration], sorted by class name, and gives each the settings.
 * Any game without saved assignments gets its defaults. It then starts a TCP stats server and
 * calls Init on each enabled game. Each received post is handed to every game whose Endpoint
 * equals the post's endpoint.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using NordeDor.Attributes;
using NordeDor.GameIntegration;
using NordeDor.Model.Settings;

namespace NordeDor.Model
{
    /// <summary>
    /// Creates every game integration and hands each game state that the stats server receives to its game.
    /// </summary>
    public class GameIntegrationService : IGameIntegrationService
    {
        /// <summary>
        /// The port the stats server is created with; games get _statsServer.Port, which is what
        /// Init writes into their config.
        /// </summary>
        public const int Port = 32092;

        private readonly IStatsServerService _statsServer;

        public GameIntegrationService(ISettingsService settingsService)
        {
            var types = Helper.LoadableTypes()
                .Where(type => type.GetCustomAttribute<GameIntegrationAttribute>() != null)
                .OrderBy(type => type.Name);
            foreach (var type in types)
            {
                // Each type needs a public parameterless constructor, or CreateInstance throws.
                var game = (IGameIntegration)System.Activator.CreateInstance(type);
                // Set before ResetDefaultAssignments and IsEnabled, because the integrations may
                // read the settings there.
                game.SettingsService = settingsService;
                if (!game.AssignmentService.SettingsLoaded)
                {
                    game.ResetDefaultAssignments();
                }
                // Add throws when two integrations share a Name.
                Games.Add(game.Name, game);
            }

            _statsServer = new StatsServiceServiceTCP(Port);
            _statsServer.ReceivedGameStats += ReceivedGameStats;
            // IsEnabled runs before Init, because Dota's IsEnabled sets the install file path that
            // its Init writes.
            foreach (var game in Games.Values.Where(game => game.IsEnabled()))
            {
                game.Init(_statsServer.Port);
            }
        }

        public Dictionary<string, IGameIntegration> Games { get; } = new Dictionary<string, IGameIntegration>();

        public IGameIntegration GetGame(string name)
        {
            IGameIntegration game;
            // An unknown name leaves game null, which is returned.
            Games.TryGetValue(name, out game);
            return game;
        }

        private void ReceivedGameStats(object sender, GameStatEventArgs e)
        {
            // Posts whose endpoint matches no game are dropped.
            foreach (var game in Games.Values.Where(game => game.Endpoint == e.Endpoint))
            {
                game.ReceivedState(e);
            }
        }
    }
}
