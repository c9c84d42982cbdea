/*
 * CS:GO variant of TwoColorsBase. Run looks up the value chosen by Value.Value through
 * state.GetValue, passing BombTime along.
 */
using NordeDor.Attributes;
using NordeDor.GameIntegration;
using Corale.Colore.Core;
using NordeDor.Model.Plugin;
using NordeDor.Plugins.CSGO;
using Newtonsoft.Json.Linq;
using NordeDor.Types;

namespace NordeDor.Plugins.CSGO
{
	[NordedorColorPlugin(Name = "Two Colors", Game = "CS:GO", Order = 10001)]
	public class TwoColors : TwoColorsBase
	{
		[UserProperty(Display = "Bomb Time (if using Bomb Percent)", Description = "The Bomb Time.", Game = "CS:GO")]
		public double BombTime { get; set; } = 40.0;

		public override void Run(GameStateData state)
		{
			var current = state.GetValue(Value.Value, state, BombTime);
			
			// The looked-up value is passed to PrepareData as returned, with no conversion.
			PrepareData(current);
		}

	}
}
