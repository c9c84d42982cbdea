/*
 * Code-behind for the assignment editor page. The navigation fragment is passed to the view
 * model's LoadAssignment. Save and Delete call the view model and then send the host ModernWindow
 * back to the game's page. The view model is cast from DataContext, so DataContext must be an
 * AssignmentEditViewModel before any navigation or click arrives.
 */
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows;
using FirstFloor.ModernUI.Windows.Controls;
using FirstFloor.ModernUI.Windows.Navigation;
using NordeDor.ViewModels.Games;

namespace NordeDor.Views.Games
{
    /// <summary>
    /// The assignment editor; the fragment is "game;new" or "game;hash code of the assignment".
    /// </summary>
    public partial class AssignmentEditView : UserControl, IContent
    {
        public AssignmentEditView()
        {
            InitializeComponent();
        }

        private AssignmentEditViewModel ViewModel => (AssignmentEditViewModel)DataContext;

        public void OnFragmentNavigation(FragmentNavigationEventArgs e)
        {
            ViewModel.LoadAssignment(e.Fragment);
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.SaveAssignment();
            BackToGame();
        }

        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.DeleteAssignment();
            BackToGame();
        }

        /// <summary>
        /// Builds the return address from the Game that LoadAssignment set, putting its name in
        /// MainView's fragment, which MainView hands to SetGame.
        /// </summary>
        private void BackToGame()
        {
            ((ModernWindow)Window.GetWindow(this)).ContentSource = NavigationHelper.ToUri($"/Views/Games/MainView.xaml#{ViewModel.Game.Name}");
        }
    }
}
