/*
 * Offers Save and Reset commands for the settings view. Both just pass the call on to the settings
 * service given to the constructor.
 */
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using NordeDor.Model.Settings;

namespace NordeDor.ViewModels
{
    public class SettingsViewModel : ViewModelLocator
    {

        #region Public properties
        public ISettingsService SettingsService { get; set; }

        /// <summary>
        /// The command is created on first read and reused after that, so bindings always get the
        /// same instance.
        /// </summary>
        public ICommand ResetCommand => _resetCommand ?? (_resetCommand = new RelayCommand(Reset));
        private ICommand _resetCommand = null;

        public ICommand SaveCommand => _saveCommand ?? (_saveCommand = new RelayCommand(Save));
        private ICommand _saveCommand = null;
        #endregion

        #region Constructors
        public SettingsViewModel(ISettingsService settingsService)
        {
            SettingsService = settingsService;
        }
        #endregion

        #region Commands

        private void Save()
        {
            SettingsService.Save();
        }

        private void Reset()
        {
            SettingsService.Reset();
        }
        #endregion
    }
}
