/*
 * Base of every game integration. The constructor reads the class's [GameIntegration] attribute
 * and creates the game's own PluginService and AssignmentService. Subclasses route received states
 * to RunAssignments, which parses the JSON and keeps it as CurrentState. It then calls
 * Helper.ResetEffects, runs every assignment's plugin and calls Helper.Update. A one-shot timer,
 * pushed back on each state, removes the game's animator once the game's process has gone.
 * RunLastState replays CurrentState when assignments change.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NordeDor.Attributes;
using NordeDor.Model.Assignment;
using NordeDor.Model.Plugin;
using NordeDor.Model.Settings;

namespace NordeDor.GameIntegration
{
    /// <summary>
    /// A game: its name, endpoint and settings prefix from its [GameIntegration] attribute, its plugins and assignments.
    /// </summary>
    public abstract class GameIntegration : IGameIntegration
    {
        /// <summary>
        /// Created on the first state and reused afterwards; it is rearmed for 5 s by each state
        /// and by its own callback while the process runs.
        /// </summary>
        private Timer _processCheck;

        protected GameIntegration()
        {
            // Every subclass must carry [GameIntegration]; without it this returns null and
            // reading Name throws.
            var attribute = GetType().GetCustomAttribute<GameIntegrationAttribute>();
            Name = attribute.Name;
            Endpoint = attribute.Endpoint;
            SettingsPrefix = attribute.SettingsPrefix;
            Logger = LogManager.GetLogger(GetType());
            // Each game gets its own plugin and assignment services, and the assignment service is
            // given this game.
            PluginService = new PluginService(Name);
            AssignmentService = new AssignmentService(this);
        }

        public string Name { get; }

        public string Endpoint { get; }

        public string SettingsPrefix { get; }

        public IPluginService PluginService { get; }

        public IAssignmentService AssignmentService { get; }

        public ISettingsService SettingsService { get; set; }

        public ILog Logger { get; }

        /// <summary>
        /// The last parsed JObject, kept so RunLastState can replay it; it is null until a valid
        /// state arrives.
        /// </summary>
        public object CurrentState { get; set; }

        public abstract Dictionary<string, string> Values { get; set; }

        public abstract void Init(int port);

        public abstract bool IsEnabled();

        public abstract void ReceivedState(GameStatEventArgs e);

        public abstract void ResetDefaultAssignments();

        public abstract void UnInit();

        /// <summary>
        /// Runs the assignments on a JSON state: the animations run while the game's process does.
        /// </summary>
        protected void RunAssignments(GameStatEventArgs e, GameStateData state, string process, Func<string, GameStateData, dynamic, dynamic> getValue)
        {
            Logger.Debug("Received " + Name + " state.");
            try
            {
                // A malformed body is logged and dropped; the previous Data and CurrentState stay
                // as they were.
                state.Data = JObject.Parse(e.Data);
            }
            catch (JsonReaderException)
            {
                Logger.Error("Gamestats wrongly formatted.");
                return;
            }
            CurrentState = state.Data;
            Helper.AddAnimator(Name);
            if (_processCheck == null)
            {
                // Created with infinite due time and period, so it does not fire until Change arms
                // it.
                _processCheck = new Timer(timerState =>
                {
                    // While a process of that name runs, the check repeats every 5 s; once none is
                    // found it removes the animator and stops until the next state rearms it.
                    if (Process.GetProcessesByName(process).Any())
                    {
                        _processCheck.Change(5000, Timeout.Infinite);
                        return;
                    }
                    Helper.RemoveAnimator(Name);
                }, null, Timeout.Infinite, Timeout.Infinite);
            }
            // Each state pushes the check 5 s out, so the process lookup only runs after 5 s
            // without a state.
            _processCheck.Change(5000, Timeout.Infinite);
            // The value reader is stored on the state that is handed to the plugins, and it is set
            // before they run.
            state.GetValue = getValue;
            Helper.ResetEffects();
            // ToList snapshots the observable collection, so the loop works on a fixed list whose
            // indexes become the plugins' layers.
            PluginService.CallPlugins(AssignmentService.Assignments.ToList(), state);
            Helper.Update();
        }

        /// <summary>
        /// Runs the last state again, with the changed assignments.
        /// </summary>
        protected void RunLastState(object sender, EventArgs e)
        {
            Helper.ResetEffects(true);
            // Effects are reset even when nothing has arrived yet; with a stored state, the
            // JObject is turned back into text and sent through the subclass's ReceivedState,
            // which parses it again.
            if (CurrentState != null)
            {
                ReceivedState(new GameStatEventArgs(Endpoint, CurrentState.ToString()));
            }
        }

        /// <summary>
        /// Replaces the assignments with the game's default ones.
        /// </summary>
        protected void ImportDefaultAssignments(string json)
        {
            // The JSON is encoded as UTF-8 for the stream-based import, and the stream is disposed
            // afterwards.
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                AssignmentService.ImportJsonFromStream(stream);
            }
        }

        /// <summary>
        /// A value of a JSON state as a number (a flag as 100 or 0), or null when the state lacks it.
        /// </summary>
        protected static object ToNumber(JToken token)
        {
            if (token == null) return null;
            if (token.Type == JTokenType.Boolean) return (bool)token ? 100d : 0d;
            // Booleans above become 100 or 0 so that flags share the 0 to 100 scale of percents;
            // any other token is cast to double, which throws for a token that has no number form.
            return (double)token;
        }
    }
}
