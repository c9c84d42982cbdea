/*
 * Fills the whole keyboard with either the day or the night color, chosen from the Daytime value
 * in the game state.
 */
using Corale.Colore.Core;
using NordeDor;
using NordeDor.Attributes;
using NordeDor.Model.Plugin;

namespace NordeDor.Plugins.Dota
{
	[NordedorColorPlugin(Name = "Daytime Background Color", Game = "Dota2", Order = 10001)]
	public class DaytimeBaseColor : IPlugin
	{

		[UserProperty(Display = "Day Color", Description = "Daycolor")]
		public Color DayColor { get; set; } = Color.White;

		[UserProperty(Display = "Night Color", Description = "Nightcolor")]
		public Color NightColor { get; set; } = Color.Blue;


		public void Run(GameStateData state)
		{
			
			var val = state.GetValue("Daytime", state, null);
			if (val != null)
			{
				// A positive value selects the day color, and zero or a negative value selects
				// night. A null value skips lighting altogether.
				if ((int)val > 0)
				{Helper.GlowAll(DayColor);}
				else
				{Helper.GlowAll(NightColor);}
				
			}  

		}


	}
}
