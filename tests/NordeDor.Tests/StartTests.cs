/*
 * Builds the main view model and checks its three menu groups, whose games group has one link per
 * game in the order CS:GO, Dota2, Fallout4. It also checks that building the view model lights the
 * keyboard, mouse, mousepad and headset orange.
 */
using System.Linq;
using Corale.Colore.Core;
using Corale.Colore.Razer.Mouse;
using NordeDor.ViewModels;
using Xunit;

namespace NordeDor.Tests
{
    [Collection("App")]
    public class StartTests
    {
        private readonly AppFixture _app;

        public StartTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void MainViewModelBuildsTheMenuAndLightsEveryDeviceOrange()
        {
            // Effects are reset first, so the orange checked below comes from building
            // MainViewModel.
            Helper.ResetEffects(true);
            var main = new MainViewModel(_app.Service);

            Assert.Equal(new[] { "start", "games", "settings" }, main.MenuLinkGroups.Select(g => g.DisplayName));
            // Source.OriginalString keeps the relative path as written.
            Assert.Equal("/Views/StartView.xaml", main.MenuLinkGroups[0].Links.Single().Source.OriginalString);
            Assert.Equal(new[] { "/Views/Games/MainView.xaml#CS:GO", "/Views/Games/MainView.xaml#Dota2", "/Views/Games/MainView.xaml#Fallout4" },
                main.MenuLinkGroups[1].Links.Select(l => l.Source.OriginalString));
            Assert.Equal("/Views/SettingsView.xaml", main.MenuLinkGroups[2].Links.Single().Source.OriginalString);

            Assert.Equal(Color.Orange, AppFixture.Key(Corale.Colore.Razer.Keyboard.Key.Escape));
            // Row 5 column 21 is checked in the keyboard frame directly, in addition to the Escape
            // key above.
            Assert.Equal(Color.Orange, Chroma.Instance.Keyboard.Frame[5, 21]);
            Assert.Equal(Color.Orange, Chroma.Instance.Mouse.Frame[GridLed.Logo]);
            Assert.Equal(Color.Orange, Chroma.Instance.Mousepad.Frame[14]);
            Assert.Equal(Color.Orange, Chroma.Instance.Headset.Frame);
        }
    }
}
