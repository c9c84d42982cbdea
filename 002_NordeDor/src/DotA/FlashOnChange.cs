/*
 * Registers the Dota 2 flash-on-change plugin. It reads the selected value, using the Ability
 * setting as the extra lookup argument, and hands it to the base class flashing logic.
 */
using NordeDor.Attributes;
using NordeDor.Plugins;

namespace NordeDor.Plugins.Dota
{
    [NordedorColorPlugin(Name = "Flash On Change", Game = "Dota2")]
    public class FlashOnChange : FlashOnChangeBase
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
