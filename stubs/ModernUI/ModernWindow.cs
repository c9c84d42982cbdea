// Stand-in for Modern UI for WPF: ModernWindow, a plain window with a link menu on the left and a Frame showing ContentSource.
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using FirstFloor.ModernUI.Presentation;
using FragmentNavigationEventArgs = FirstFloor.ModernUI.Windows.Navigation.FragmentNavigationEventArgs;

namespace FirstFloor.ModernUI.Windows.Controls
{
    /// <summary>
    /// Builds its layout in code as a left column of buttons beside a plain Frame, while Modern
    /// UI's ModernWindow is drawn from a control template with the link groups as a menu across the
    /// top.
    /// </summary>
    public class ModernWindow : Window
    {
        public static readonly DependencyProperty MenuLinkGroupsProperty = DependencyProperty.Register(
            nameof(MenuLinkGroups), typeof(LinkGroupCollection), typeof(ModernWindow),
            new PropertyMetadata(null, OnMenuLinkGroupsChanged));

        public static readonly DependencyProperty ContentSourceProperty = DependencyProperty.Register(
            nameof(ContentSource), typeof(Uri), typeof(ModernWindow),
            new PropertyMetadata(null, OnContentSourceChanged));

        private readonly StackPanel menu = new StackPanel { Width = 180, Margin = new Thickness(8) };
        private readonly Frame frame = new Frame { NavigationUIVisibility = NavigationUIVisibility.Hidden };
        private string loadedPage;

        public ModernWindow()
        {
            var layout = new DockPanel();
            DockPanel.SetDock(menu, Dock.Left);
            layout.Children.Add(menu);
            layout.Children.Add(frame);
            Content = layout;
            frame.LoadCompleted += OnFrameLoadCompleted;
        }

        public LinkGroupCollection MenuLinkGroups
        {
            get { return (LinkGroupCollection)GetValue(MenuLinkGroupsProperty); }
            set { SetValue(MenuLinkGroupsProperty, value); }
        }

        public Uri ContentSource
        {
            get { return (Uri)GetValue(ContentSourceProperty); }
            set { SetValue(ContentSourceProperty, value); }
        }

        private static void OnMenuLinkGroupsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var window = (ModernWindow)d;
            var oldGroups = e.OldValue as LinkGroupCollection;
            var newGroups = e.NewValue as LinkGroupCollection;
            if (oldGroups != null)
            {
                oldGroups.CollectionChanged -= window.OnMenuLinkGroupsCollectionChanged;
            }
            if (newGroups != null)
            {
                newGroups.CollectionChanged += window.OnMenuLinkGroupsCollectionChanged;
            }
            window.BuildMenu();
        }

        private void OnMenuLinkGroupsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            BuildMenu();
        }

        private void BuildMenu()
        {
            menu.Children.Clear();
            if (MenuLinkGroups == null)
            {
                return;
            }
            foreach (LinkGroup group in MenuLinkGroups)
            {
                var groupPanel = new StackPanel { Margin = new Thickness(0, 0, 0, 12) };
                groupPanel.Children.Add(new TextBlock { Text = group.DisplayName, FontWeight = FontWeights.Bold });
                foreach (Link link in group.Links)
                {
                    Uri source = link.Source;
                    var button = new Button { Content = link.DisplayName, Margin = new Thickness(0, 2, 0, 0) };
                    button.Click += (sender, e) => OnLinkClick(source);
                    groupPanel.Children.Add(button);
                }
                menu.Children.Add(groupPanel);
            }
        }

        private void OnLinkClick(Uri source)
        {
            if (Equals(ContentSource, source))
            {
                NavigateTo(source);
            }
            else
            {
                SetCurrentValue(ContentSourceProperty, source);
            }
        }

        private static void OnContentSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ModernWindow)d).NavigateTo((Uri)e.NewValue);
        }

        // Loads the page (the part before '#'); the fragment goes to the page's IContent.OnFragmentNavigation.
        // No fragment (none or empty) means OnFragmentNavigation is not called.
        private void NavigateTo(Uri source)
        {
            if (source == null)
            {
                return;
            }
            string text = source.OriginalString;
            int hash = text.IndexOf('#');
            string page = hash < 0 ? text : text.Substring(0, hash);
            string fragment = hash < 0 ? null : Uri.UnescapeDataString(text.Substring(hash + 1));
            if (string.IsNullOrEmpty(fragment))
            {
                fragment = null;
            }

            if (page == loadedPage && frame.Content != null)
            {
                NotifyFragment(fragment);
                return;
            }
            // The page and fragment ride along as ExtraData and come back in LoadCompleted.
            frame.Navigate(new Uri(page, UriKind.RelativeOrAbsolute), Tuple.Create(page, fragment));
        }

        private void OnFrameLoadCompleted(object sender, NavigationEventArgs e)
        {
            var request = e.ExtraData as Tuple<string, string>;
            loadedPage = request == null ? null : request.Item1;
            if (request != null)
            {
                NotifyFragment(request.Item2);
            }
        }

        private void NotifyFragment(string fragment)
        {
            var content = frame.Content as IContent;
            if (fragment != null && content != null)
            {
                // Only OnFragmentNavigation reaches the page here, while Modern UI's ModernFrame
                // also calls the page's OnNavigatingFrom, OnNavigatedFrom and OnNavigatedTo.
                content.OnFragmentNavigation(new FragmentNavigationEventArgs { Fragment = fragment });
            }
        }
    }
}
