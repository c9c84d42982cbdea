/*
 * Colors keys by round.phase: freezetime uses FreezetimeColor, live uses PlayingColor, and a
 * missing or other phase uses UndefinedColor.
 */
using NordeDor.Attributes;
using NordeDor.GameIntegration;
using Corale.Colore.Core;
using Corale.Colore.Razer.Keyboard;
using NordeDor.Model.Plugin;
using NordeDor.Plugins.CSGO;
using Newtonsoft.Json.Linq;
using NordeDor.Types;

namespace NordeDor.Plugins.CSGO
{
	[NordedorColorPlugin(Name = "Roundphase", Game = "CS:GO")]
	public class PhaseColor : IPlugin
	{
		[UserProperty(Display = "Freezetime Color", Description = "The Color when Freezetime")]
		public Color FreezetimeColor { get; set; } = new Color(1.0, 0.5, 0);

		[UserProperty(Display = "Keys", Description = "The Keys to change.")]
		public KeyList Keys { get; set; } = new KeyList(){Key.B};

		[UserProperty(Display = "Playing Color", Description = "The Color when Playing")]
		public Color PlayingColor { get; set; } = new Color(0, 0, 0, 0);

		[UserProperty(Display = "Undefined Color", Description = "The Color when Undefined")]
		public Color UndefinedColor { get; set; } = new Color(0, 0, 0, 0);

		public void Run(GameStateData state)
		{
			var phase = state.Data.SelectToken("round.phase");
			var color = UndefinedColor;
			// Each assignment keeps the previous color unless its own phase matches; a phase
			// equals at most one string, so the order of the two lines does not change the result.
			// The null checks guard the ToString calls.
			color = phase != null && phase.ToString() == "freezetime" ? FreezetimeColor : color;
			color = phase != null && phase.ToString() == "live" ? PlayingColor : color;

			Helper.GlowKeyboard(Keys, color, false);
		}
	}
}
