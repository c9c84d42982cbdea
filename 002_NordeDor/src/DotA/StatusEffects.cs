/*
 * Shows active Dota 2 status effects on a user-chosen list of keys, one color per effect. Run
 * pairs a fixed list of status names with their configured colors. It keeps the colors of statuses
 * whose values are above zero and lights the chosen keys in list order. The first active status
 * therefore takes the first key, the second active status takes the second key, and so on.
 */
using NordeDor.Attributes;
using NordeDor.Model.Plugin;
using Corale.Colore.Core;
using Color = Corale.Colore.Core.Color;
using System.Collections.Generic;
using NordeDor.Types;

namespace NordeDor.Plugins.Dota
{
	[NordedorColorPlugin(Name = "Status Effects", Order = 10001, Game = "Dota2")]
	public class StatusEffects: IPlugin
	{

		[UserProperty(Display = "Break", Description = "Color 2")]
		public Color ColorBreak { get; set; } = Color.Blue;

		[UserProperty(Display = "Debuff", Description = "Color 2")]
		public Color ColorDebuff { get; set; } = Color.Red;

		[UserProperty(Display = "Disarmed", Description = "Color 2")]
		public Color ColorDisarmed { get; set; } = Color.Purple;

		[UserProperty(Display = "Hexed", Description = "Color 2")]
		public Color ColorHexed { get; set; } = Color.Red;

		[UserProperty(Display = "Magic Immune", Description = "Color 2")]
		public Color ColorMagicImmune { get; set; } = Color.Yellow;

		[UserProperty(Display = "Muted", Description = "Color 2")]
		public Color ColorMuted { get; set; } = Color.Blue;

		[UserProperty(Display = "Silenced", Description = "Color 2")]
		public Color ColorSilenced { get; set; } = Color.White;

		[UserProperty(Display = "Stunned", Description = "Color 1")]
		public Color ColorStunned { get; set; } = Color.Red;


		/// <summary>
		/// Keys are assigned in order. Keys beyond the number of active statuses are left
		/// untouched, and active statuses beyond the number of keys are not shown.
		/// </summary>
		[UserProperty(Display = "Keys", Description = "Keys")]
		public KeyList Keys { get; set; } = new KeyList();
	
		public void Run(GameStateData state)
		{
			// The order of this list decides which status gets which key: stunned comes first and
			// debuff comes last.
			var statuses = new List<KeyValuePair<string, Color>>();
			statuses.Add(new KeyValuePair<string, Color>("StatusStunned", ColorStunned));
			statuses.Add(new KeyValuePair<string, Color>("StatusHexed", ColorHexed));
			statuses.Add(new KeyValuePair<string, Color>("StatusSilenced", ColorSilenced));
			statuses.Add(new KeyValuePair<string, Color>("StatusDisarmed", ColorDisarmed));
			statuses.Add(new KeyValuePair<string, Color>("StatusMagicImmune", ColorMagicImmune));
			statuses.Add(new KeyValuePair<string, Color>("StatusMuted", ColorMuted));
			statuses.Add(new KeyValuePair<string, Color>("StatusBreak", ColorBreak));
			statuses.Add(new KeyValuePair<string, Color>("StatusDebuff", ColorDebuff));


			var colors = new List<Color>();

			foreach (KeyValuePair<string, Color> entry in statuses)
            {
                var val = state.GetValue(entry.Key, state, null);
                // A null value, or a value not above zero, counts as inactive and takes no key.
                if (val != null && (double)val > 0)
                {colors.Add(entry.Value);}
            }

			// This is the smaller of the two counts. For example, three keys and two active
			// statuses give a count of 2, so keys 0 and 1 are lit and key 2 is left as it was.
			var count = Keys.Count > colors.Count ? colors.Count : Keys.Count;


		    for (var i = 0; i < count; i++)
            {Helper.GlowKey(Keys[i], colors[i],false);}  
			
			

		}


	}
}
