/*
 * Pulses the whole keyboard between the player's team color and a brighter version of it, raised
 * by the Pulse percentage. PulseSpeed is passed as the timing argument of the glow.
 */
using Corale.Colore.Core;
using NordeDor;
using NordeDor.Attributes;
using NordeDor.Model.Plugin;

namespace NordeDor.Plugins.Dota
{
	[NordedorColorPlugin(Name = "Team Background Color", Game = "Dota2", Order = 10001)]
	public class TeamBaseColor : IPlugin
	{

		[UserProperty(Display = "Dire Color", Description = "Dire")]
		public Color DireColor { get; set; } = new Color(142, 35, 35);
		[UserProperty(Display = "Pulse", Description = "Dire")]
		public double Pulse { get; set; } = 10.0;
		[UserProperty(Display = "Pulse Speed", Description = "Dire")]
		public double PulseSpeed { get; set; } = 2500;

		[UserProperty(Display = "Radiant Color", Description = "Radiant")]
		public Color RadiantColor { get; set; } = new Color(0, 100, 0);

		public void Run(GameStateData state)
		{
			
			var val = state.GetValue("PlayerTeam", state, null);
			if (val != null)
			{
				// A positive PlayerTeam value picks the Dire color; zero or a negative value picks
				// Radiant.
				var teamColor = (int)val > 0 ? DireColor : RadiantColor;
				// Each channel is raised by Pulse percent of itself and capped at 255. Pulse is
				// first rounded to an integer. With the default Dire red of 142 and a Pulse of 10,
				// the result is 142 + 14.2 = 156.2, which the byte cast truncates to 156.
				var newr = teamColor.R + teamColor.R / 100.0 * System.Convert.ToInt32(Pulse) < 255 ? teamColor.R + teamColor.R / 100.0 * System.Convert.ToInt32(Pulse) : 255;
				var newg = teamColor.G + teamColor.G / 100.0 * System.Convert.ToInt32(Pulse) < 255 ? teamColor.G + teamColor.G / 100.0 * System.Convert.ToInt32(Pulse) : 255;
				var newb = teamColor.B + teamColor.B / 100.0 * System.Convert.ToInt32(Pulse) < 255 ? teamColor.B + teamColor.B / 100.0 * System.Convert.ToInt32(Pulse) : 255;
				var newColor = new Color((byte)newr, (byte)newg, (byte)newb, 255);
				Helper.GlowAll(teamColor, newColor, System.Convert.ToInt32(PulseSpeed));

			}  

		}


	}
}
