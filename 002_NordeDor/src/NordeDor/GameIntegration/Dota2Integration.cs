/*
 * Connects Dota 2 to the lighting. Init writes a game state integration cfg into the game's folder
 * that points the game at the local stats server and this endpoint, and UnInit deletes that file.
 * Each received JSON state goes through the shared RunAssignments, with GetValue reading hero,
 * map, player, ability and item fields. IsEnabled must run before Init, because it is what sets
 * InstallFile from the settings' Dota path. Changing an assignment replays the last state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using NordeDor.Attributes;

namespace NordeDor.GameIntegration
{
    [GameIntegration("Dota2", Endpoint = "dota2_game_event", SettingsPrefix = "Dota2", ID = "Dota2")]
    class Dota2Integration : GameIntegration
    {
        /// <summary>
        /// Maps each value name to its JSON path in the state; these keys plus the three computed
        /// names make up Values.
        /// </summary>
        private static readonly Dictionary<string, string> Paths = new Dictionary<string, string>
        {
            {"Health Percent", "hero.health_percent"},
            {"Mana Percent", "hero.mana_percent"},
            {"Alive", "hero.alive"},
            {"Daytime", "map.daytime"},
            {"StatusStunned", "hero.stunned"},
            {"StatusHexed", "hero.hexed"},
            {"StatusSilenced", "hero.silenced"},
            {"StatusDisarmed", "hero.disarmed"},
            {"StatusMagicImmune", "hero.magicimmune"},
            {"StatusMuted", "hero.muted"},
            {"StatusBreak", "hero.break"},
            {"StatusDebuff", "hero.has_debuff"}
        };

        public Dota2Integration()
        {
            // Replays the last state when assignments change, so the lights follow new assignments
            // before the game posts again.
            AssignmentService.AssignmentChanged += RunLastState;
        }

        /// <summary>
        /// Holds the last parsed state; RunAssignments replaces its Data on each valid post.
        /// </summary>
        public GameStateData GameState { get; } = new GameStateData();

        public string InstallFile { get; set; }

        /// <summary>
        /// Each name maps to itself as its display name, e.g. "Health Percent" to "Health Percent".
        /// </summary>
        public override Dictionary<string, string> Values { get; set; } = Paths.Keys
            .Concat(new[] { "PlayerTeam", "Ability Ready", "Item Ready" })
            .ToDictionary(value => value, value => value);

        public override void Init(int port)
        {
            // Creates the gamestate_integration folder if it is missing, since File.WriteAllText
            // needs the folder to exist.
            Directory.CreateDirectory(Path.GetDirectoryName(InstallFile));
            // Writes the cfg in the game's key-value format with CRLF line ends; the uri carries
            // the stats server port and this game's endpoint, so the game's posts match this
            // integration in ReceivedGameStats.
            File.WriteAllText(InstallFile, string.Join("\r\n",
                "\"NordeDor Integration\"",
                "{",
                $" \"uri\" \"http://localhost:{port}/{Endpoint}\"",
                " \"timeout\" \"5.0\"",
                " \"buffer\"  \"0.0\"",
                " \"throttle\" \"0.1\"",
                " \"heartbeat\" \"10.0\"",
                " \"auth\"",
                " {",
                "    \"razer\" \"chroma\"",
                " }",
                " \"data\"",
                " {",
                "   \"provider\"   \"1\"",
                "   \"map\"        \"1\"",
                "   \"player\"     \"1\"",
                "   \"hero\"       \"1\"",
                "   \"abilities\"  \"1\"",
                "   \"items\"      \"1\"",
                " }",
                "}",
                ""));
        }

        public override bool IsEnabled()
        {
            // Only the existence of the cfg folder under the configured Dota path decides whether
            // the game is enabled; the install file need not exist yet.
            var cfg = Path.Combine(SettingsService.Settings.DotaPath, "game", "dota", "cfg");
            InstallFile = Path.Combine(cfg, "gamestate_integration", "gamestate_integration_nordedor.cfg");
            return Directory.Exists(cfg);
        }

        public override void ReceivedState(GameStatEventArgs e)
        {
            // "dota2" is the process name the timer polls; the animations keep running only while
            // such a process exists.
            RunAssignments(e, GameState, "dota2", GetValue);
        }

        public override void ResetDefaultAssignments()
        {
            ImportDefaultAssignments(DefaultAssignments.Dota2);
        }

        public override void UnInit()
        {
            if (File.Exists(InstallFile))
                File.Delete(InstallFile);
        }

        /// <summary>
        /// A value of the state as a number (a flag as 100 or 0), or null when the state lacks it.
        /// </summary>
        private object GetValue(string val, GameStateData state, dynamic param)
        {
            string path;
            switch (val)
            {
                case "PlayerTeam":
                    // PlayerTeam becomes a flag: "dire" gives 100, any other team name 0, and a
                    // missing team null.
                    var team = state.Data.SelectToken("player.team_name");
                    if (team == null) return null;
                    return team.Value<string>() == "dire" ? 100d : 0d;
                case "Ability Ready":
                    // param is the one-based slot the user picked, while the state numbers
                    // abilities from zero; e.g. param 1 reads abilities.ability0.can_cast.
                    path = $"abilities.ability{Convert.ToInt32(param) - 1}.can_cast";
                    break;
                case "Item Ready":
                    // Same shift for items, e.g. param 3 reads items.slot2.can_cast.
                    path = $"items.slot{Convert.ToInt32(param) - 1}.can_cast";
                    break;
                default:
                    // An unknown value name gives null rather than throwing.
                    if (!Paths.TryGetValue(val, out path)) return null;
                    break;
            }
            // SelectToken returns null for a missing path, which ToNumber passes on as null.
            return ToNumber(state.Data.SelectToken(path));
        }
    }
}
