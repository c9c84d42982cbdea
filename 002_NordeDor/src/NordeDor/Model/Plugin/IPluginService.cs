/*
 * Lists a game's plugins, runs assignments against a state and resolves a saved type name back to
 * a Plugin.
 */
using System.Collections.Generic;
using NordeDor.Model.Assignment;

namespace NordeDor.Model.Plugin
{
    public interface IPluginService
    {
        List<Plugin> Plugins { get; }

        void CallPlugins(List<AssignmentData> assignments, GameStateData state);

        Plugin GetPluginFromString(string typeName);
    }
}
