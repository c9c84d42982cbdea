// Stands in for Fallout 4's script host so the script can be built and run; this is not the game.
using System.Collections.Generic;
using System.Threading;

namespace Fallout
{
    public abstract class ScriptObject
    {
        public virtual void OnInit()
        {
        }

        public virtual void OnTimer(int aiTimerID)
        {
        }

        /// <summary>
        /// Nothing in this stub calls OnInit or OnStaticTick on its own; callers raise them by
        /// hand, where the game's host raises these events itself.
        /// </summary>
        public virtual void OnStaticTick()
        {
        }

        // One-shot: the host calls OnTimer(id) once after the given time.
        protected void StartTimer(int milliseconds, int id)
        {
            Timer timer = null;
            timer = new Timer(_ =>
            {
                timer.Dispose();
                OnTimer(id);
            }, null, milliseconds, Timeout.Infinite);
        }
    }

    public class Form
    {
        public readonly int handle;

        public Form(int formId)
        {
            handle = formId;
        }

        public bool HandleExists()
        {
            return handle != 0;
        }
    }

    public class Ammo : Form
    {
        public Ammo(int formId) : base(formId)
        {
        }
    }

    public class Weapon : Form
    {
        private readonly Ammo ammo;

        public Weapon(int formId, Ammo ammo) : base(formId)
        {
            this.ammo = ammo;
        }

        public Ammo GetAmmo()
        {
            return ammo ?? new Ammo(0);
        }
    }

    public class ActorValue
    {
        public readonly int handle;

        public ActorValue(int handle)
        {
            this.handle = handle;
        }

        // An actor value exists only if the player has it.
        public bool HandleExists()
        {
            return Game.GetPlayer().values.ContainsKey(handle);
        }
    }

    /// <summary>
    /// Each value, maximum, weapon and item count is only what a caller set: unset ones read as 0,
    /// an empty slot gives a Weapon with handle 0, and with no maximum GetValuePercentage gives 0,
    /// where the game reports the actor's own state.
    /// </summary>
    public class Actor : Form
    {
        internal readonly Dictionary<int, float> values = new Dictionary<int, float>();
        private readonly Dictionary<int, float> maxima = new Dictionary<int, float>();
        private readonly Dictionary<int, Weapon> weapons = new Dictionary<int, Weapon>();
        private readonly Dictionary<int, int> items = new Dictionary<int, int>();

        public Actor() : base(0x14)
        {
        }

        public int Level { get; set; } = 1;

        public void SetValue(int formId, float value)
        {
            values[formId] = value;
        }

        public void SetMax(int formId, float max)
        {
            maxima[formId] = max;
        }

        public void Equip(int slot, Weapon weapon)
        {
            weapons[slot] = weapon;
        }

        public void SetItemCount(Form item, int count)
        {
            items[item.handle] = count;
        }

        public int GetLevel()
        {
            return Level;
        }

        public Weapon GetEquippedWeapon(int slot)
        {
            Weapon weapon;
            return weapons.TryGetValue(slot, out weapon) ? weapon : new Weapon(0, null);
        }

        public int GetItemCount(Form item)
        {
            int count;
            return items.TryGetValue(item.handle, out count) ? count : 0;
        }

        public float GetValue(ActorValue av)
        {
            float value;
            return values.TryGetValue(av.handle, out value) ? value : 0f;
        }

        public float GetValuePercentage(ActorValue av)
        {
            float max;
            return maxima.TryGetValue(av.handle, out max) && max > 0 ? GetValue(av) / max : 0f;
        }
    }

    public static class Game
    {
        public static Actor Player { get; set; } = new Actor();

        public static Actor GetPlayer()
        {
            return Player;
        }

        // Total XP to reach a level; going from level L to L + 1 takes 200 + (L - 1) * 75.
        public static int GetXPForLevel(int level)
        {
            var n = level - 1;
            return n <= 0 ? 0 : 200 * n + 75 * n * (n - 1) / 2;
        }

        public static ActorValue GetHealthAV()
        {
            return new ActorValue(0x2d4);
        }

        public static Form GetForm(int formId)
        {
            return new Form(formId);
        }
    }

    public static class Utility
    {
        public static bool MenuMode { get; set; }

        // Days passed in game.
        public static float GameTime { get; set; }

        public static float GetCurrentGameTime()
        {
            return GameTime;
        }

        public static string GameTimeToString(float time)
        {
            var day = (int)time;
            var minutes = (int)((time - day) * 24 * 60);
            return string.Format("Day {0}, {1:00}:{2:00}", day + 1, minutes / 60, minutes % 60);
        }

        public static bool IsInMenuMode()
        {
            return MenuMode;
        }
    }
}
