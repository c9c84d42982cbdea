/*
 * A lighting effect that runs once per state, after PluginService has set its user properties.
 */
namespace NordeDor.Model.Plugin
{
    public interface IPlugin
    {
        void Run(GameStateData state);
    }
}
