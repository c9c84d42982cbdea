/*
 * On exit, asks the game integration service from the service locator to call UnInit on every
 * registered game, so each one undoes what its Init set up.
 */
using System.Windows;
using CommonServiceLocator;
using NordeDor.Model;

namespace NordeDor
{
    public partial class App : Application
    {
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            // Removes the cfg files the games were given.
            foreach (var game in ServiceLocator.Current.GetInstance<IGameIntegrationService>().Games.Values)
            {
                game.UnInit();
            }
        }
    }
}
