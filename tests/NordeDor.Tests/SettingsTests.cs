/*
 * Saves a path through the settings view model, reads it back with a new SettingsService, then
 * resets and checks for the default path and a Settings change notice. The fixture's paths are
 * saved again at the end because the other tests in the collection rely on them.
 */
using System.Collections.Generic;
using System.ComponentModel;
using NordeDor.Model.Settings;
using Xunit;

namespace NordeDor.Tests
{
    [Collection("App")]
    public class SettingsTests
    {
        private readonly AppFixture _app;

        public SettingsTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void SettingsAreSavedReloadedAndReset()
        {
            var view = _app.Locator.SettingsViewModel;
            view.SettingsService.Settings.CsgoPath = "/games/csgo";
            view.SaveCommand.Execute(null);
            // A new SettingsService reads the saved settings, so this proves the save reached
            // storage.
            Assert.Equal("/games/csgo", new SettingsService().Settings.CsgoPath);

            var changed = new List<string>();
            ((INotifyPropertyChanged)view.SettingsService).PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
            view.ResetCommand.Execute(null);
            Assert.Equal(new Settings().CsgoPath, view.SettingsService.Settings.CsgoPath);
            // The reset replaces the whole Settings object, so "Settings" is among the names
            // announced.
            Assert.Contains("Settings", changed);

            view.SettingsService.Settings.CsgoPath = _app.CsgoPath;
            view.SettingsService.Settings.DotaPath = _app.DotaPath;
            view.SaveCommand.Execute(null);
        }
    }
}
