/*
 * Carries a single settable Name string and has no other members or logic.
 */
using Corale.Colore.Core;
using Corale.Colore.Razer.Keyboard;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NordeDor.Types;

namespace NordeDor
{
    public class PluginDisplayData
    {
        public string Name { get; set; }
    }
}
