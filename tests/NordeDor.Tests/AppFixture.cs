/*
 * A fixture shared by every test class in the "App" collection: the constructor runs once, creates
 * the locator so the services exist in SimpleIoc.Default, and points the settings at temporary
 * game folders. Tests then use Assignment to build AssignmentData from a plugin name and property
 * pairs, and Run to replace a game's assignments and feed it a state directly, without HTTP. Key
 * reads the keyboard frame the app last sent, and Post sends JSON to the app's local endpoint.
 * Because the instance is shared, a game's assignments stay in place between tests until the next
 * Run clears them.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using Corale.Colore.Core;
using GalaSoft.MvvmLight.Ioc;
using NordeDor.GameIntegration;
using NordeDor.Model;
using NordeDor.Model.Assignment;
using NordeDor.Model.Settings;
using NordeDor.ViewModels;
using Xunit;

namespace NordeDor.Tests
{
    /// <summary>
    /// Starts the program's services once, as App.xaml does through the locator, with the CS:GO and
    /// Dota 2 folders in a temporary directory (the app data folder is the test command's XDG_CONFIG_HOME).
    /// </summary>
    public class AppFixture
    {
        public AppFixture()
        {
            Folder = Path.Combine(Path.GetTempPath(), "nordedor-" + Guid.NewGuid().ToString("N"));
            // CsgoIntegration builds its cfg path with backslashes: on Windows they are folders.
            CsgoPath = Path.Combine(Folder, "csgo-root");
            // On Unix the backslashes are ordinary characters, so the whole string is one file
            // name under Folder, and this creates only Folder.
            Directory.CreateDirectory(Path.GetDirectoryName(CsgoPath + "\\csgo\\cfg\\gamestate_integration_nordedor.cfg"));
            DotaPath = Path.Combine(Folder, "dota 2 beta");
            Directory.CreateDirectory(Path.Combine(DotaPath, "game", "dota", "cfg"));

            Locator = new ViewModelLocator();
            // The settings are read only after the locator has been created; the paths are then
            // overwritten so the integrations use the temporary folders.
            var settings = SimpleIoc.Default.GetInstance<ISettingsService>().Settings;
            settings.CsgoPath = CsgoPath;
            settings.DotaPath = DotaPath;
            Main = Locator.Main;
            Service = SimpleIoc.Default.GetInstance<IGameIntegrationService>();
        }

        public string Folder { get; }

        public string CsgoPath { get; }

        public string DotaPath { get; }

        public ViewModelLocator Locator { get; }

        public MainViewModel Main { get; }

        public IGameIntegrationService Service { get; }

        public static HttpResponseMessage Post(string endpoint, string json)
        {
            using (var client = new HttpClient())
            {
                // Blocks on Result until the response arrives; the caller gets the response to
                // check its status.
                return client.PostAsync("http://localhost:32092/" + endpoint, new StringContent(json, Encoding.UTF8, "application/json")).Result;
            }
        }

        /// <summary>
        /// Runs a state through the game with these assignments, as a received state runs.
        /// </summary>
        public void Run(string game, string json, params AssignmentData[] assignments)
        {
            var integration = Service.GetGame(game);
            // Clearing first means only the given assignments apply; with none, the state runs
            // with no assignments at all.
            integration.AssignmentService.Assignments.Clear();
            foreach (var assignment in assignments)
            {
                integration.AssignmentService.Assignments.Add(assignment);
            }
            // Calls the integration directly, so the lights are set by the time Run returns.
            integration.ReceivedState(new GameStatEventArgs(integration.Endpoint, json));
        }

        public AssignmentData Assignment(string game, string pluginName, params object[] properties)
        {
            var assignment = new AssignmentData
            {
                Name = pluginName,
                Plugin = Service.GetGame(game).PluginService.Plugins.Single(p => p.Name == pluginName)
            };
            // Properties come as name and value pairs: ("A", 1, "B", 2) adds two properties. An
            // odd count throws IndexOutOfRangeException, and a name that is not a string throws
            // InvalidCastException.
            for (int i = 0; i < properties.Length; i += 2)
            {
                assignment.CustomProperties.Add(new CustomProperty<object>((string)properties[i], properties[i + 1]));
            }
            return assignment;
        }

        public static Color Key(Corale.Colore.Razer.Keyboard.Key key)
        {
            // Reads a copy of the last keyboard frame, so later sends do not change the colour
            // returned.
            return Chroma.Instance.Keyboard.Frame[key];
        }
    }

    /// <summary>
    /// Test classes marked with the collection name "App" share one AppFixture and do not run in
    /// parallel with each other.
    /// </summary>
    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }
}
