/*
 * Code-behind for a game's assignment list. The navigation fragment goes to the view model's
 * SetGame. New and Edit point the host ModernWindow at AssignmentEditView, with a fragment joining
 * the game name and either "new" or the selected item's hash code. Edit does nothing while no item
 * is selected. The view model is cast from DataContext as MainViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows;
using FirstFloor.ModernUI.Windows.Controls;
using FirstFloor.ModernUI.Windows.Navigation;

namespace NordeDor.Views.Games
{
    /// <summary>
    /// A game's assignments; the fragment names the game.
    /// </summary>
    public partial class MainView : UserControl, IContent
    {
        public MainView()
        {
            InitializeComponent();
        }

        private ViewModels.Games.MainViewModel ViewModel => (ViewModels.Games.MainViewModel)DataContext;

        public void OnFragmentNavigation(FragmentNavigationEventArgs e)
        {
            ViewModel.SetGame(e.Fragment);
        }

        private void New_Click(object sender, RoutedEventArgs e)
        {
            OpenEditor("new");
        }

        private void Edit_Click(object sender, RoutedEventArgs e)
        {
            if (AssignmentList.SelectedItem != null)
            {
                OpenEditor(AssignmentList.SelectedItem.GetHashCode().ToString());
            }
        }

        private void OpenEditor(string assignment)
        {
            ((ModernWindow)Window.GetWindow(this)).ContentSource =
                NavigationHelper.ToUri($"/Views/Games/AssignmentEditView.xaml#{ViewModel.Game.Name};{assignment}");
        }
    }
}
