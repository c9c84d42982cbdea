/*
 * Holds the game chosen by SetGame and offers whole-game actions on its assignments. Reset
 * restores the game's default assignments and raises AssignmentDidChange, while SaveAssignments
 * only raises that notification. Both require Game to be set first.
 */
using System.Windows.Input;
using GalaSoft.MvvmLight;
using NordeDor.GameIntegration;
using NordeDor.Model;

namespace NordeDor.ViewModels.Games
{
    public class MainViewModel : ViewModelBase
    {
        private readonly IGameIntegrationService _gameIntegrationService;
        private IGameIntegration _game = null;

        public IGameIntegration Game { get { return _game; } set { Set(ref _game, value); } }

        ICommand _resetCommand;
        public ICommand ResetCommand
        {
            get
            {
                return _resetCommand ?? (_resetCommand = new GalaSoft.MvvmLight.CommandWpf.RelayCommand(Reset));
            }
        }

        /// <summary>
        /// Defaults are restored before the change notice so that listeners see the reset list.
        /// </summary>
        void Reset()
        {
            Game.ResetDefaultAssignments();
            Game.AssignmentService.AssignmentDidChange();
        }

        public MainViewModel(IGameIntegrationService gameIntegrationService)
        {
            _gameIntegrationService = gameIntegrationService;
        }

        /// <summary>
        /// Looks the game up by name through the service, and Set raises the change for Game.
        /// </summary>
        public void SetGame(string game)
        {
            Game = _gameIntegrationService.GetGame(game);
        }

        public void SaveAssignments()
        {
            Game.AssignmentService.AssignmentDidChange();
        }
    }
}
