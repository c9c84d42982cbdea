/*
 * Colors a set of keys from the round's bomb state, which defaults to ColorNotPlanted. Once the
 * bomb is planted, the remaining time is BombTime minus the seconds since the plant time stored in
 * state.Info["Bomb"]. That time selects a fade from ColorStart to ColorEnd, then ColorDefusable,
 * then ColorNonDefusable. Defused and exploded states get their own colors. Flashing blends the
 * color with FlashColor.
 */
using System;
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
	[NordedorColorPlugin(Name = "Bomb", Game = "CS:GO")]
	public class BombColor : IPlugin
	{
		/// <summary>
		/// Fuse length in seconds; Run divides by BombTime - 10, so it must be above 10.
		/// </summary>
		[UserProperty(Display = "The Bomb Time", Description = "The Keys to change.")]
		public double BombTime { get; set; } = 40.0;

		[UserProperty(Display = "Bomb Defused Color", Description = "The Color when the bomb got defused")]
		public Color ColorDefused { get; set; } = Color.Blue;

		[UserProperty(Display = "Bomb End Color", Description = "The Color 10 Seconds before explode.")]
		public Color ColorEnd { get; set; } = Color.Red;

		[UserProperty(Display = "Bomb Exloded Color", Description = "The Color when the bomb got defused")]
		public Color ColorExploded { get; set; } = Color.Red;

		[UserProperty(Display = "Bomb not planted", Description = "The Color when the bomb got defused")]
		public Color ColorNotPlanted { get; set; } = new Color(0, 0, 0, 0);

		[UserProperty(Display = "Bomb Start Color", Description = "The Color when the Timer starts")]
		public Color ColorStart { get; set; } = Color.Green;

		[UserProperty(Display = "Flash below", Description = "When to start flashing")]
		public double FlashBelow { get; set; } = 10;

		[UserProperty(Display = "Flash Color", Description = "When to start flashing")]
		public Color FlashColor { get; set; } = new Color(0, 0, 0, 0);

		[UserProperty(Display = "Keys", Description = "The Keys to change.")]
		public KeyList Keys { get; set; } = new KeyList(){Key.F5, Key.F6, Key.F7, Key.F8};

		[UserProperty(Display = "Bomb Defusable Color", Description = "Bomb is Defusable with Defkit")]
		public Color ColorDefusable { get; set; } = Color.Pink;

		[UserProperty(Display = "Bomb Undefusable Color", Description = "Bomb is not defusable anymore")]
		public Color ColorNonDefusable { get; set; } = Color.White;

		public void Run(GameStateData state)
		{
			var phase = state.Data.SelectToken("round.phase");
			// This color stays when there is no bomb token or its value is not planted, defused or
			// exploded.
			var color = ColorNotPlanted;
			var bomb = state.Data.SelectToken("round.bomb");
			bool flashing = false;
			if (bomb != null)
			{
				if (bomb.ToString() == "planted")
				{
					// The unboxing cast requires a DateTime to be stored under "Bomb".
					var time = Helper.SecondsSince((DateTime)state.Info["Bomb"]);
					var rest = BombTime - time;
					// Flashing is decided apart from the color choice; with the defaults it starts
					// once fewer than 10 seconds remain.
					if (rest < FlashBelow)
					{
						flashing = true;
					}
					if (rest > 10)
					{
						// Example with BombTime 40: after 15 seconds, rest is 25 and per is 15 /
						// 30 * 100 = 50.
						var per = ((time / (BombTime - 10)) * 100);
						color = Helper.FadeColor(ColorStart, ColorEnd, per);
					}
					else if (rest > 5)
					{
						color = ColorDefusable;
					}
					else
					{
						color = ColorNonDefusable;
					}
				}
				// Flashing is only set in the planted branch, so defused and exploded bombs never
				// flash.
				if (bomb.ToString() == "defused")
				{
					color = ColorDefused;
				}
				if (bomb.ToString() == "exploded")
				{
					color = ColorExploded;
				}
			}
			if (flashing)
			{
				Helper.GlowKeyboard(Keys, Helper.AlphaBlending(color, FlashColor), true);
			}
			else
			{
				Helper.GlowKeyboard(Keys, color, false);
			}
		}
	}
}
