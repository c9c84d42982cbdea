/*
 * Registers the Dota 2 two-color plugin. It reads the selected value, using the Ability setting as
 * the extra lookup argument, and hands it to the base class for coloring.
 */
using NordeDor.Attributes;
using NordeDor.Plugins;

namespace NordeDor.Plugins.Dota
{
    [NordedorColorPlugin(Name = "Two Colors", Order = 10001, Game = "Dota2")]
    public class TwoColors : TwoColorsBase
    {
        [UserProperty(Display = "Ability/Item Selection", Description = "Ability/Item")]
        public double Ability { get; set; } = 1;

        public override void Run(GameStateData state)
        {
            var val = state.GetValue(Value.Value, state, Ability);
            PrepareData(val);
        }
    }
}
