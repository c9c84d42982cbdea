/*
 * Connects the app to CS:GO game-state posts. Init writes a config file into the game's cfg folder
 * that points the game at a local HTTP endpoint. ReceivedState parses each posted JSON payload,
 * re-keys the player's weapons by category, tracks when the bomb was planted, and hands a shared
 * GameStateData to the plugins, which read named values through GetValue. A one-shot thread-pool
 * timer keeps re-checking that a csgo process still exists, and a one-second dispatcher timer
 * re-runs the plugins while a bomb is planted so its countdown advances between posts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Threading;
using NordeDor.Attributes;
using NordeDor.Model.Assignment;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace NordeDor.GameIntegration
{
    [GameIntegration("CS:GO", Endpoint = "csgo_game_event", SettingsPrefix = "CSGO2", ID = "CS:GO")]
    class CsgoIntegration : GameIntegration
    {
        private Timer processCheck;

        public CsgoIntegration()
        {
            CurrentState = JObject.Parse("{ state: 'CS:GO' }");
            // Created disarmed, because both due time and period are Infinite. Each arming is
            // one-shot: ReceivedState and CheckIfUninit push it 5 s ahead, and the callback runs
            // on a thread-pool thread.
            processCheck = new Timer(CheckIfUninit, null, Timeout.Infinite, Timeout.Infinite);
            AssignmentService.AssignmentChanged += AssignmentServiceAssignmentChanged;
        }

        /// <summary>
        /// The same instance is reused for every post, and the dispatcher timer passes it to
        /// plugins again between posts.
        /// </summary>
        private GameStateData _GameState = new GameStateData();
        public GameStateData GameState { get { return _GameState; } set { _GameState = value; } }
        public string InstallFile { get; set; }
        /// <summary>
        /// DateTime.MinValue is the sentinel for "no plant seen yet". It is set only on the first
        /// post that reports a planted bomb.
        /// </summary>
        private DateTime bombPlant = DateTime.MinValue;
        /// <summary>
        /// Ticks on the dispatcher thread once its interval is set in Init. It only does anything
        /// after ReceivedState starts it.
        /// </summary>
        private DispatcherTimer bombTimer = new DispatcherTimer();

        public void CheckIfUninit(object state)
        {
            // If no process named csgo is found, the animator is removed and the timer is left
            // disarmed. Otherwise another check is scheduled 5 s later, so polling continues only
            // while the game runs.
            if (!Process.GetProcessesByName("csgo").Any())
            {
                Helper.RemoveAnimator("CSGO");
                return;
            }
            processCheck.Change(5000, Timeout.Infinite);
        }

        public override void Init(int port)
        {
            // The embedded config template is stored as Base64 and decoded to UTF-8 text. The
            // Replace calls below fill its brace placeholders, and a placeholder missing from the
            // template is simply left unchanged.
            byte[] bytes = Convert.FromBase64String("IkdhbWVEb2cgSW50ZWdyYXRpb24iDQp7DQogInVyaSIgIntFTkRQT0lOVH0iDQogInRpbWVvdXQiICJ7VElNRU9VVH0iDQogImJ1ZmZlciIgICJ7QlVGRkVSfSINCiAidGhyb3R0bGUiICJ7VEhST1RUTEV9Ig0KICJoZWFydGJlYXQiICJ7SEVBUlRCRUFUfSINCiAiYXV0aCINCiB7DQogICAgInJhemVyIiAiY2hyb21hIg0KIH0NCiAiZGF0YSINCiB7DQogICAicHJvdmlkZXIiICAgICAgICAgICAgIjEiDQogICAibWFwIiAgICAgICAgICAgICAgICAgIjEiDQogICAicm91bmQiICAgICAgICAgICAgICAgIjEiDQogICAicGxheWVyX2lkIiAgICAgICAgICAgIjEiDQogICAicGxheWVyX3N0YXRlIiAgICAgICAgIjEiDQogICAicGxheWVyX3dlYXBvbnMiICAgICAgIjEiDQogICAicGxheWVyX21hdGNoX3N0YXRzIiAgIjEiDQogfQ0KfQ0K");
            string str = Encoding.UTF8.GetString(bytes);
            str = str.Replace("{PORT}", port.ToString());
            string endpointPath = string.Empty;
            if (Endpoint != string.Empty)
            {               
                endpointPath += string.Format("/{0}", Endpoint);
            }
            str = str.Replace("{ENDPOINT}", "http://localhost:" + port + endpointPath);
            str = str.Replace("{TIMEOUT}", "5.0");
            str = str.Replace("{BUFFER}", "0.0");
            str = str.Replace("{THROTTLE}", "0.1");
            str = str.Replace("{HEARTBEAT}", "10.0");
            // InstallFile is only assigned in IsEnabled, so IsEnabled must run before Init or this
            // write gets a null path and throws.
            File.WriteAllText(InstallFile, str);
            bombTimer.Tick += BombTimerTick;
            bombTimer.Interval = TimeSpan.FromSeconds(1);
        }

        public override bool IsEnabled()
        {
            // The cfg file name is built with backslashes under the configured game path. The
            // integration counts as enabled only when the directory part, …\csgo\cfg, already
            // exists.
            InstallFile = SettingsService.Settings.CsgoPath + "\\csgo\\cfg\\gamestate_integration_nordedor.cfg";
            string path = Path.GetDirectoryName(InstallFile);
            if (path != null && Directory.Exists(path))
            {
                return true;
            }
            return false;
        }

        public override void ReceivedState(GameStatEventArgs e)
        {
            Logger.Debug("Received GameStats.");
            // Every post marks the integration active and pushes the process check 5 s further
            // out.
            Helper.AddAnimator("CSGO");
            processCheck.Change(5000, Timeout.Infinite);
            // The payload is logged as Base64 of its UTF-8 bytes rather than as raw JSON.
            Logger.Debug("Received CSGO Gamestats: " + Convert.ToBase64String(Encoding.UTF8.GetBytes(e.Data)));
            JObject json;
            try
            {
                // Parsed twice so that CurrentState is a separate copy. The json copy is modified
                // by the weapon re-keying below, while CurrentState keeps the payload as received
                // for replays when assignments change.
                json = JObject.Parse(e.Data);
                CurrentState = JObject.Parse(e.Data);
            }
            catch (JsonReaderException)
            {
                // On malformed input nothing further runs, and CurrentState keeps the previous
                // good payload because its assignment comes after the first parse.
                Logger.Error("Gamestats wrongly formatted.");
                return;
            }

            try
            {
                JToken weapons = json.SelectToken("player.weapons");
                if (weapons != null)
                {
                    JObject objweapons = (JObject)weapons;
                    Dictionary<string, JToken> dict = new Dictionary<string, JToken>();

                    foreach (KeyValuePair<string, JToken> keyValuePair in objweapons)
                    {
                        // The key is chosen per weapon: no type means the name is used, type
                        // Grenade also uses the name, and any other type uses the type. For
                        // example, a weapon with type Rifle gets key Rifle, and a weapon with name
                        // weapon_flashbang and type Grenade gets key weapon_flashbang.
                        string key = keyValuePair.Value["type"] == null
                    ? keyValuePair.Value["name"].Value<string>()
                    : keyValuePair.Value["type"].Value<string>() == "Grenade"
                        ? keyValuePair.Value["name"].Value<string>()
                        : keyValuePair.Value["type"].Value<string>();
                        // Add throws when two weapons produce the same key. The outer catch then
                        // logs it, and this post never reaches the plugins.
                        dict.Add(key, keyValuePair.Value);
                    }

                    // The new keys are collected first and written afterwards because changing
                    // objweapons while enumerating it would throw. The original entries stay, so
                    // each weapon then appears under both its original key and its new key.
                    foreach (KeyValuePair<string, JToken> weap in dict)
                    {
                        weapons[weap.Key] = weap.Value;
                    }
                }

                JToken bombinfo = json.SelectToken("round.bomb");

                if (bombinfo != null)
                {
                    // ToString on the string token yields the bare text. The timer starts and the
                    // plant time is recorded only on the first planted post, so later posts do not
                    // reset the countdown.
                    if (bombinfo.ToString() == "planted" && bombPlant == DateTime.MinValue)
                    {
                        bombTimer.Start();
                        bombPlant = DateTime.Now;
                    }
                }

                // Plugins read the plant time from here, and it is MinValue when no plant is being
                // tracked.
                GameState.Info["Bomb"] = bombPlant;
                GameState.Data = json;
                GameState.GetValue = GetValue;
                // Effects are cleared, then the plugins run with all assignments, then
                // Helper.Update applies the result, in that order on every post.
                Helper.ResetEffects();
                PluginService.CallPlugins(AssignmentService.Assignments.ToList(), GameState);
                Helper.Update();
                // Cleared only after the plugins have run. Bomb Percent itself returns null once
                // round.bomb is no longer planted.
                if (bombinfo == null || bombinfo.ToString() != "planted")
                {
                    bombTimer.Stop();
                    bombPlant = DateTime.MinValue;
                }
                Logger.Debug("Gamestatsevent done.");
            }
            catch (Exception ex)
            {
                Logger.Error("Error Parsing Gamestats: ", ex);
            }
        }

        public override void ResetDefaultAssignments()
        {
            using (MemoryStream memoryStream = new MemoryStream())
            using (StreamWriter writer = new StreamWriter(memoryStream))
            {
                // The embedded default assignments are written into memory and rewound to position
                // 0 so the import reads from the start.
                writer.Write(DefaultAssignments.CSGO);
                writer.Flush();
                memoryStream.Position = 0;
                AssignmentService.ImportJsonFromStream(memoryStream);
            }
        }

        public override void UnInit()
        {
            // Removes the config that Init wrote, if it is present.
            if (File.Exists(InstallFile))
                File.Delete(InstallFile);
        }

        private void AssignmentServiceAssignmentChanged(object sender, EventArgs e)
        {
            Helper.ResetEffects(true);
            // Replays the last good payload so changed assignments take effect without waiting for
            // the game's next post.
            ReceivedState(new GameStatEventArgs(Endpoint, CurrentState.ToString()));
        }

        private void BombTimerTick(object sender, EventArgs e)
        {
            // Re-runs the plugins on the last state without resetting effects. This lets
            // time-based values such as Bomb Percent move between posts.
            PluginService.CallPlugins(AssignmentService.Assignments.ToList(), GameState);
            Helper.Update();
        }

        /// <summary>
        /// Keys are the ids handled by GetValue, and values are the display labels.
        /// </summary>
        public override Dictionary<string, string> Values { get; set; } = new Dictionary<string, string>
        {
            {"Health Percent", "Health Percent"},
            {"Armor Percent", "Armor Percent"},
            {"Alive", "Alive"},
            {"Bomb Percent", "Bomb Percent"},
            {"C4 Inventory", "C4 Inventory"},
            {"Helmet", "Helmet"},
            {"Team", "Team"},
            {"Knife", "Knife"},
            {"Taser", "Taser"},
            {"GrenadeHE", "Grenade: HE"},
            {"GrenadeFlash", "Grenade: Flash"},
            {"GrenadeDecoy", "Grenade: Decoy"},
            {"GrenadeSmoke", "Grenade: Smoke"},
            {"GrenadeIncendiaryMolotov", "Grenade: Incendiary/Molotov"},
            {"Burning Percent", "Burning Percent"},
            {"Flashed Percent", "Flashed Percent"},
            {"Smoked Percent", "Smoked Percent"},
            {"Active Weapon Ammo (Clip) Percent", "Active Weapon Ammo (Clip) Percent"},
            {"Primary Weapon Ammo (Clip) Percent", "Primary Weapon Ammo (Clip) Percent"},
            {"Secondary Weapon Ammo (Clip) Percent", "Secondary Weapon Ammo (Clip) Percent"},
            {"Active Weapon Ammo (Max) Percent", "Active Weapon Ammo (Max) Percent"},
            {"Primary Weapon Ammo (Max) Percent", "Primary Weapon Ammo (Max) Percent"},
            {"Secondary Weapon Ammo (Max) Percent", "Secondary Weapon Ammo (Max) Percent"}
        };

        /// <summary>
        /// Returns a JToken, bool, int, double or null depending on the id, and null for any
        /// unknown id. param is used only by Bomb Percent, as the total duration in seconds.
        /// </summary>
        private object GetValue(string val, GameStateData state, dynamic param)
        {
            bool reserve = false;
            switch (val)
            {
                case "Health Percent":
                    return state.Data.SelectToken("player.state.health");
                case "Armor Percent":
                    return state.Data.SelectToken("player.state.armor");
                case "Alive":
                    JToken providerSteamId = state.Data.SelectToken("provider.steamid");
                    JToken playerSteamId = state.Data.SelectToken("player.steamid");
                    JToken health = state.Data.SelectToken("player.state.health");
                    // True only when the state describes the local player, meaning the provider
                    // and player steamid match, and health is above 0.
                    return providerSteamId != null && playerSteamId != null && health != null && (int)health > 0 && providerSteamId.ToString() == playerSteamId.ToString();
                case "C4 Inventory":
                    return state.Data.SelectToken("player.weapons.C4") != null;
                case "Helmet":
                    JToken helmet = state.Data.SelectToken("player.state.helmet");
                    return helmet != null && (bool)helmet;
                case "Knife":
                    return state.Data.SelectToken("player.weapons.Knife") != null;
                case "Taser":
                    return state.Data.SelectToken("player.weapons.weapon_taser") != null;
                case "GrenadeHE":
                    return state.Data.SelectToken("player.weapons.weapon_hegrenade") != null;
                case "Team":
                    JToken team = state.Data.SelectToken("player.team");
                    if (team == null) return null;
                    // Team maps to 100 for CT and 0 for any other value.
                    if (team.Value<string>() == "CT")
                        return 100;
                    return 0;

                case "GrenadeFlash":
                    return state.Data.SelectToken("player.weapons.weapon_flashbang") != null;
                case "GrenadeDecoy":
                    return state.Data.SelectToken("player.weapons.weapon_decoy") != null;
                case "GrenadeSmoke":
                    return state.Data.SelectToken("player.weapons.weapon_smokegrenade") != null;
                case "GrenadeIncendiaryMolotov":
                    JToken inc = state.Data.SelectToken("player.weapons.weapon_incgrenade");
                    if (inc == null) inc = state.Data.SelectToken("player.weapons.weapon_molotov");
                    return inc != null;
                // The Max variants set reserve and jump into the matching Clip case, so both share
                // the weapon lookup.
                case "Primary Weapon Ammo (Max) Percent":
                    reserve = true;
                    goto case "Primary Weapon Ammo (Clip) Percent";
                case "Primary Weapon Ammo (Clip) Percent":
                    // These category keys exist only because of the re-keying in ReceivedState.
                    // The lookup tries Rifle, then SniperRifle, Shotgun, Submachine Gun and
                    // Machine Gun, stopping at the first found.
                    dynamic primaryweapon = state.Data.SelectToken("player.weapons['Rifle']");
                    if (primaryweapon == null)
                    {
                        primaryweapon = state.Data.SelectToken("player.weapons['SniperRifle']");
                    }
                    if (primaryweapon == null)
                    {
                        primaryweapon = state.Data.SelectToken("player.weapons['Shotgun']");
                    }
                    if (primaryweapon == null)
                    {
                        primaryweapon = state.Data.SelectToken("player.weapons['Submachine Gun']");
                    }
                    if (primaryweapon == null)
                    {
                        primaryweapon = state.Data.SelectToken("player.weapons['Machine Gun']");
                    }
                    return GetWeaponAmmo(primaryweapon, reserve);
                case "Secondary Weapon Ammo (Max) Percent":
                    reserve = true;
                    goto case "Secondary Weapon Ammo (Clip) Percent";
                case "Active Weapon Ammo (Max) Percent":
                    reserve = true;
                    goto case "Active Weapon Ammo (Clip) Percent";
                case "Secondary Weapon Ammo (Clip) Percent":
                    var secondaryweapon = state.Data.SelectToken("player.weapons['Pistol']");
                    return GetWeaponAmmo(secondaryweapon, reserve);
                case "Active Weapon Ammo (Clip) Percent":
                    // Takes the first weapon entry whose state is active or reloading. Because
                    // originals and re-keyed copies both sit under player.weapons, either entry
                    // may match.
                    var activeweapon =
                        state.Data.SelectTokens("player.weapons.*")
                            .FirstOrDefault(a => a.Value<string>("state") == "active" || a.Value<string>("state") == "reloading");
                    return GetWeaponAmmo(activeweapon, reserve);

                case "Bomb Percent":
                    var bomb = state.Data.SelectToken("round.bomb");
                    if (bomb != null && bomb.ToString() == "planted")
                    {
                        double time = Helper.SecondsSince((DateTime) state.Info["Bomb"]);
                        // Elapsed time as a percentage of param. For example, 10 s after the plant
                        // with param 40 gives 10 / 40 * 100 = 25.
                        return time/ (double)param*100;
                    }
                    return null;
                    
                case "Burning Percent":
                    JToken burn = state.Data.SelectToken("player.state.burning");
                    // The raw 0–255 value is scaled to a percentage, so 128 gives about 50.2.
                    if (burn != null)
                        return (double)burn / 255d * 100;
                    return null;
                case "Flashed Percent":
                    JToken flash = state.Data.SelectToken("player.state.flashed");
                    if (flash != null)
                        return (double)flash / 255d * 100;
                    return null;
                case "Smoked Percent":
                    JToken smoke = state.Data.SelectToken("player.state.smoked");
                    if (smoke != null)
                        return (double)smoke / 255d * 100;
                    return null;
            }
            return null;
        }

        private object GetWeaponAmmo(dynamic weapon, bool reserve)
        {
            // Returns null when there is no weapon or it lacks ammo_clip or ammo_clip_max.
            if (weapon != null && weapon.ammo_clip != null && weapon.ammo_clip_max != null)
            {
                if (!reserve)
                {
                    // Clip over clip capacity, capped at 100. For example, 15 of 30 gives 50.
                    double targetPercent = (float)weapon.ammo_clip.Value / (float)weapon.ammo_clip_max.Value * 100d;
                    if (targetPercent > 100) targetPercent = 100;
                    return targetPercent;
                }
                else
                {
                    // Dividing by 100 and multiplying by 100 leaves reserve plus clip, capped at
                    // 100. For example, reserve 90 and clip 30 give 120, which becomes 100.
                    float ammoPercent = ((float)weapon.ammo_reserve.Value + (float)weapon.ammo_clip.Value) / 100 * 100;
                    if (ammoPercent > 100) ammoPercent = 100;
                    return ammoPercent;
                }
            }
            return null;
        }
    }
}
