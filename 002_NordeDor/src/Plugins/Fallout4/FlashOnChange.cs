/*
 * Fallout 4 variant of FlashOnChangeBase: each Run reads the configured game value and passes it
 * to PrepareData, which decides whether to flash.
 */
using NordeDor.Attributes;

namespace NordeDor.Plugins.Fallout4
{
    [NordedorColorPlugin(Name = "Flash On Change", Game = "Fallout4")]
    public class FlashOnChange : FlashOnChangeBase
    {
        public override void Run(GameStateData state)
        {
            dynamic val = state.GetValue(Value.Value, state, null);
            PrepareData(val);
        }
    }
}
