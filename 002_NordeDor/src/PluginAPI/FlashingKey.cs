/*
 * Pairs a keyboard Key with the Color it starts from and holds no behavior.
 */
using Corale.Colore.Core;
using Corale.Colore.Razer.Keyboard;
using Corale.Colore.Razer.Keyboard.Effects;
using Newtonsoft.Json.Linq;
using NordeDor.Types;

namespace NordeDor
{
    public class FlashingKey
    {
        public Key Key { get; set; }
        public Color startColor { get; set; }
    }
}
