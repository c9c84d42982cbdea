/*
 * Watches the player and posts a JSON snapshot of their stats to a local HTTP endpoint whenever
 * the snapshot changes. OnStaticTick runs at most one check per 300 ms. It builds a State from the
 * player, compares it with lastState through State.Equals, and on a difference stores it and calls
 * SendState. SendState serializes lastState under Lock and posts it without waiting. OnInit also
 * starts a timer whose id-125 callback sends the current lastState, which is an empty default
 * State until the first change is stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Fallout;
using Newtonsoft.Json;

namespace Fallout4NordeDor {
    public class NordeDorFallout : ScriptObject {
        object Lock = new object();
        State lastState = new State();
        DateTime lastUpdate = DateTime.Now;
        public override void OnInit() {
            StartTimer(5000, 125);
        }

        public override void OnTimer(int aiTimerID) {
            if (aiTimerID == 125) {
                SendState();
            }
        }

        public override void OnStaticTick() {
            {
                var sinceLastUpdate = DateTime.Now - lastUpdate;
                // CompareTo is negative while less than 300 ms have passed; for example, 120 ms
                // after a stored change the tick returns early. lastUpdate moves only when a
                // change is stored, so an unchanged state is rechecked on every later tick.
                if (sinceLastUpdate.CompareTo(TimeSpan.FromMilliseconds(300)) < 0) return;
            }
            var player = Game.GetPlayer();
            // Without a valid player handle no snapshot can be read, so the tick does nothing.
            if (!player.HandleExists()) return;
            var cur = new State(player, lastState);
            bool store = false;
            lock(Lock) {
                // Any differing field, including the GameTime text or the Values entries, counts
                // as a change and triggers a send.
                if(!cur.Equals(lastState)) {
                    store = true;
                }
            }
            if(store) {
                lastUpdate = DateTime.Now;
                lastState = cur;
                SendState();
            }
        }

        /// <summary>
        /// Because this is async void, callers continue at the first await and never see its
        /// result; errors from the request land in the catch below.
        /// </summary>
        private async void SendState() {
            var url = "http://localhost:32092/fallout4_game_event";
            Game.GetPlayer();
            StringContent content;
            lock(Lock) {
                // The JSON is taken under Lock so that one consistent lastState is read.
                // StringContent defaults to UTF-8 text/plain.
                content = new StringContent(JsonConvert.SerializeObject(lastState));
            }
            try {
                using(var client = new System.Net.Http.HttpClient()) {
                    client.Timeout = TimeSpan.FromSeconds(3);
                    // The response is only disposed: its status and body are not inspected.
                    using(var response = await client.PostAsync(url, content)) {
                        return;
                    }
                }
            } catch(Exception e) {
                // Not much to do here unfortunately. 
            }
        }
    }

    /// <summary>
    /// Snapshot of player values; Json.NET serializes its public properties and the public Values
    /// field.
    /// </summary>
    public class State {
        public State() {
        }
        /// <summary>
        /// Ammo1 and Ammo2 stay 0 when a weapon slot or its ammo form has no handle.
        /// </summary>
        public State(Actor player, State oldstate = null) {
            var Weapon1 = player.GetEquippedWeapon(0);
            var Weapon2 = player.GetEquippedWeapon(1);
            if(Weapon1.HandleExists()) {
                if(Weapon1.GetAmmo().HandleExists()) {
                    this.Ammo1 = player.GetItemCount(Weapon1.GetAmmo());
                }
            }
            if(Weapon2.HandleExists()) {
                if(Weapon2.GetAmmo().HandleExists()) {
                    this.Ammo2 = player.GetItemCount(Weapon2.GetAmmo());
                }
            }
            this.Level = player.GetLevel();
            // XP thresholds for the current level and the next one, so a consumer can place XP
            // between them.
            this.LastLevelUp = Game.GetXPForLevel(player.GetLevel());
            this.NextLevelUp = Game.GetXPForLevel(player.GetLevel() + 1);
            // The health fraction is scaled to a percentage, so 0.75 becomes 75.
            this.Health = player.GetValuePercentage(Game.GetHealthAV())*100;
            // These values are read through fixed form ids wrapped as ActorValue.
            this.AP = player.GetValue(new ActorValue(Game.GetForm(0x2d5).handle));
            this.Rads = player.GetValue(new ActorValue(Game.GetForm(0x2e1).handle));
            this.XP = player.GetValue(new ActorValue(Game.GetForm(0x2c9).handle));
            this.GameTime = Utility.GameTimeToString(Utility.GetCurrentGameTime());
            this.Menu = Utility.IsInMenuMode();
            this.Strength = player.GetValue(new ActorValue(Game.GetForm(0x2c2).handle));
            this.Perception = player.GetValue(new ActorValue(Game.GetForm(0x2c3).handle));
            this.Endurance = player.GetValue(new ActorValue(Game.GetForm(0x2c4).handle));
            this.Charisma = player.GetValue(new ActorValue(Game.GetForm(0x2c5).handle));
            this.Intelligence = player.GetValue(new ActorValue(Game.GetForm(0x2c6).handle));
            this.Agility = player.GetValue(new ActorValue(Game.GetForm(0x2c7).handle));
            this.Luck = player.GetValue(new ActorValue(Game.GetForm(0x2c8).handle));
            // Each AVs member is used as a form id, keyed by its name. Members whose form has no
            // handle are skipped, so Values may hold fewer entries than the enum.
            foreach(AVs ValueType in Enum.GetValues(typeof(AVs))) {
                var ValueName = Enum.GetName(typeof(AVs), ValueType);
                ActorValue Value = new ActorValue(Game.GetForm((int)ValueType).handle);
                if(Value.HandleExists()) {
                    var value = player.GetValue(Value);
                    if(ValueName != null) {
                        Values.Add(ValueName, value);
                    }
                }
            }
        }
        public Dictionary<string, float> Values = new Dictionary<string, float>();
        /// <summary>
        /// Floats are compared exactly, so any tiny change in a value counts as a difference.
        /// </summary>
        public override bool Equals(object obj) {
            var that = obj as State;
            if (that == null) return false;
            if (this.Health != that.Health) return false;
            if (this.Level != that.Level) return false;
            if (this.Ammo1 != that.Ammo1) return false;
            if (this.Ammo2 != that.Ammo2) return false;
            if (this.AP != that.AP) return false;
            if (this.Weight != that.Weight) return false;
            if (this.Rads != that.Rads) return false;
            if (this.XP != that.XP) return false;
            if (this.Strength != that.Strength) return false;
            if (this.Perception != that.Perception) return false;
            if (this.Endurance != that.Endurance) return false;
            if (this.Charisma != that.Charisma) return false;
            if (this.Intelligence != that.Intelligence) return false;
            if (this.Agility != that.Agility) return false;
            if (this.Luck != that.Luck) return false;
            if (this.GameTime != that.GameTime) return false;
            if (this.Menu != that.Menu) return false;
            if (this.NextLevelUp != that.NextLevelUp) return false;
            if (this.LastLevelUp != that.LastLevelUp) return false;
            // The counts must match and every key must map to an equal value: {A:1} against
            // {A:1,B:2} fails on count, and {A:1} against {B:1} fails the lookup.
            if (this.Values.Count != that.Values.Count || this.Values.Any(v => !that.Values.TryGetValue(v.Key, out var other) || other != v.Value)) return false;
            return true;
        }

        public float InvValue { get; set; }
        public bool Menu { get; set; }
        public string GameTime { get; set; }
        public float NextLevelUp { get; set; }
        public float LastLevelUp { get; set; }
        public float Health { get; set; }
        public int Level { get; set; }
        public int Ammo1 { get; set; }
        public int Ammo2 { get; set; }
        public float AP { get; set; }
        public float Weight { get; set; }
        public float Rads { get; set; }
        public float XP { get; set; }
        public float Strength { get; set; }
        public float Perception { get; set; }
        public float Endurance { get; set; }
        public float Charisma { get; set; }
        public float Intelligence { get; set; }
        public float Agility { get; set; }
        public float Luck { get; set; }
    }

    /// <summary>
    /// Values are form ids passed to Game.GetForm. Unassigned members count up from the previous
    /// one, so PowerArmorTorsoCondition is 752 and PowerArmorRightArmCondition is 861.
    /// </summary>
    public enum AVs {
        PowerArmorHeadCondition = 751,
        PowerArmorTorsoCondition,
        PowerArmorLeftArmCondition,
        PowerArmorBattery = 860,
        PowerArmorRightArmCondition,
        PowerArmorLeftLegCondition,
        PowerArmorRightLegCondition = 904,
        PowerArmorVent = 541315
    }
}
