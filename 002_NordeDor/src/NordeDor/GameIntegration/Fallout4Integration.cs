/*
 * Connects Fallout 4 to the lighting. The game-side script posts its state to this endpoint, so
 * Init and UnInit do nothing and IsEnabled is always true. Each state goes through RunAssignments,
 * with GetValue reading flat fields and fields under Values, and computing XP Percent from three
 * fields.
 */
using System.Collections.Generic;
using System.Linq;
using NordeDor.Attributes;

namespace NordeDor.GameIntegration
{
    [GameIntegration("Fallout4", Endpoint = "fallout4_game_event", SettingsPrefix = "Fallout4", ID = "Fallout4")]
    class Fallout4Integration : GameIntegration
    {
        /// <summary>
        /// Maps each value name to its JSON path; the power armor fields sit under the state's
        /// Values object.
        /// </summary>
        private static readonly Dictionary<string, string> Paths = new Dictionary<string, string>
        {
            {"Health Percent", "Health"},
            {"AP", "AP"},
            {"Rads", "Rads"},
            {"Ammo 1", "Ammo1"},
            {"Ammo 2", "Ammo2"},
            {"Menu", "Menu"},
            {"PowerArmorHeadCondition", "Values.PowerArmorHeadCondition"},
            {"PowerArmorTorsoCondition", "Values.PowerArmorTorsoCondition"},
            {"PowerArmorLeftArmCondition", "Values.PowerArmorLeftArmCondition"},
            {"PowerArmorBattery", "Values.PowerArmorBattery"},
            {"PowerArmorRightArmCondition", "Values.PowerArmorRightArmCondition"},
            {"PowerArmorLeftLegCondition", "Values.PowerArmorLeftLegCondition"},
            {"PowerArmorRightLegCondition", "Values.PowerArmorRightLegCondition"},
            {"PowerArmorVent", "Values.PowerArmorVent"}
        };

        public Fallout4Integration()
        {
            // Replays the last state when assignments change, so new assignments show before the
            // next post.
            AssignmentService.AssignmentChanged += RunLastState;
        }

        public GameStateData GameState { get; } = new GameStateData();

        /// <summary>
        /// Names map to themselves; XP Percent is added because GetValue computes it rather than
        /// reading a path.
        /// </summary>
        public override Dictionary<string, string> Values { get; set; } = Paths.Keys
            .Concat(new[] { "XP Percent" })
            .ToDictionary(value => value, value => value);

        /// <summary>
        /// Nothing to install: the script is installed into the game.
        /// </summary>
        public override void Init(int port)
        {
        }

        public override bool IsEnabled()
        {
            return true;
        }

        public override void ReceivedState(GameStatEventArgs e)
        {
            // "Fallout4" is the process name polled to keep the animations running.
            RunAssignments(e, GameState, "Fallout4", GetValue);
        }

        public override void ResetDefaultAssignments()
        {
            ImportDefaultAssignments(DefaultAssignments.Fallout4);
        }

        public override void UnInit()
        {
        }

        /// <summary>
        /// A value of the script's state as a number (a flag as 100 or 0), or null when the state lacks it.
        /// </summary>
        private object GetValue(string val, GameStateData state, dynamic param)
        {
            string path;
            if (val == "XP Percent")
            {
                var xp = state.Data.SelectToken("XP");
                var last = state.Data.SelectToken("LastLevelUp");
                var next = state.Data.SelectToken("NextLevelUp");
                // A missing field, or a next level that is not above the last one, gives null, so
                // the division never runs on a zero or negative span.
                if (xp == null || last == null || next == null || (double)next <= (double)last) return null;
                // Progress through the current level, e.g. XP 6800, last 6000 and next 8000 give
                // 800 / 2000 * 100 = 40.
                return ((double)xp - (double)last) / ((double)next - (double)last) * 100;
            }
            // Other names go through the path table; unknown names give null.
            return Paths.TryGetValue(val, out path) ? ToNumber(state.Data.SelectToken(path)) : null;
        }
    }
}
