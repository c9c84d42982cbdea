/*
 * Builds the menu for the window tabs and starts the Chroma lighting. The constructor creates
 * three link groups: a fixed welcome page, one link per entry in the injected game integration
 * service, and a settings page. It then checks the Chroma SDK and, if it is there, lights every
 * device orange. If the SDK is missing or fails, a message box is shown and the error is logged,
 * but the menu is still filled. The groups are added only at the end, so the tab order is start,
 * games, settings.
 */
using System;
using System.Windows;
using Corale.Colore.Core;
using Corale.Colore.Razer;
using FirstFloor.ModernUI.Presentation;
using FirstFloor.ModernUI.Windows.Navigation;
using GalaSoft.MvvmLight;
using NordeDor.Model;
using log4net;
using Application = System.Windows.Application;
using Color = Corale.Colore.Core.Color;

namespace NordeDor.ViewModels
{
    public class MainViewModel : ViewModelBase
    {

        #region Fields
        ILog logger = LogManager.GetLogger(typeof (MainViewModel));

        #endregion

        /// <summary>
        /// Read-only collection that the window binds to. It is filled once in the constructor and
        /// not changed after that.
        /// </summary>
        public LinkGroupCollection MenuLinkGroups { get; } = new LinkGroupCollection();

        #region Constructors
        public MainViewModel(IGameIntegrationService gameIntegrationService)
        {
            // create the link group collection for the tabs

            LinkGroup linkGroup = new LinkGroup
            {
                DisplayName = "start"
            };
            linkGroup.Links.Add(new Link { DisplayName = "welcome", Source = NavigationHelper.ToUri("/Views/StartView.xaml") });

            LinkGroup games = new LinkGroup
            {
                DisplayName = "games"
            };
            foreach (var game in gameIntegrationService.Games)
            {
                // Every game points to the same MainView.xaml. The game's Key goes in as the URI
                // fragment, so the view can tell which game was picked.
                games.Links.Add(new Link { DisplayName = game.Key, Source = NavigationHelper.ToUri($"/Views/Games/MainView.xaml#{game.Key}") });
            }

            LinkGroup settings = new LinkGroup
            {
                DisplayName = "settings"
            };
            settings.Links.Add(new Link { DisplayName = "Main", Source = NavigationHelper.ToUri("/Views/SettingsView.xaml") });

            // Initialize Chroma
            try
            {
                // When the SDK reports it is not available, only a warning and a message are
                // given, and ChromaEnabled is left as it was.
                if (!Chroma.IsSdkAvailable())
                {
                    logger.Warn("IsSdkAvailable returns false.");
                    DispatchService.Invoke(() => MessageBox.Show("Chroma SDK not enabled or available."));
                }
                else
                {
                    if (!IsInDesignModeStatic)
                    {
                        // ChromaEnabled is set only outside the designer, but GlowAll and Update
                        // still run in design mode.
                        Helper.ChromaEnabled = true;
                    }
                    Helper.GlowAll(Color.Orange);
                    Helper.Update();
                }
            }
            catch (NativeCallException exc)
            {
                // The SDK can claim to be available and still throw on a native call. In that case
                // Chroma is turned off so later Helper calls know it is unusable.
                logger.Error("IsSdkAvailable returns true but Exception thrown when calling Chroma SDK.", exc);
                DispatchService.Invoke(() => MessageBox.Show("Chroma SDK not available."));
                Helper.ChromaEnabled = false;
            }

            // Add link groups in order
            MenuLinkGroups.Add(linkGroup);
            MenuLinkGroups.Add(games);
            MenuLinkGroups.Add(settings);
        }
        #endregion
    }
}
