using System.Collections.Generic;
using NordeDor.GameIntegration;

namespace NordeDor.Model
{
    public interface IGameIntegrationService
    {
        /// <summary>
        /// The games, keyed by their names.
        /// </summary>
        Dictionary<string, IGameIntegration> Games { get; }

        IGameIntegration GetGame(string name);
    }
}
