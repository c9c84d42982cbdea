/*
 * Plain data holder grouping a parsed JSON object, a timestamp, a numeric duration, a keyed info
 * dictionary and a lookup delegate.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using NordeDor.Types;

namespace NordeDor
{
    public class GameStateData
    {
        public JObject Data { get; set; }
        public DateTime Bomb { get; set; }
        public double BombTime { get; set; }
        public Dictionary<string, object> Info { get; } = new Dictionary<string, object>();

        /// <summary>
        /// Takes a string key, this holder and an extra dynamic argument, and returns a dynamic
        /// result; null until assigned.
        /// </summary>
        public Func<string, GameStateData, dynamic, dynamic> GetValue { get; set; }
    }
}
