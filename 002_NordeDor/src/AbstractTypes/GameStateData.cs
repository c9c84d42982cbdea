using Newtonsoft.Json.Linq;
using System;
using NordeDor.Types;

namespace NordeDor
{
    public class GameStateData
    {
        public JObject Data { get; set; }
        public DateTime Bomb { get; set; }
        public double BombTime { get; set; }

        public Func<GameValue, GameStateData, dynamic> GetValue { get; set; }
    }
}
