// Stand-in for Modern UI for WPF: navigation helpers (NavigationHelper, FragmentNavigationEventArgs, IContent), no WPF types.
using System;

namespace FirstFloor.ModernUI.Windows.Navigation
{
    public static class NavigationHelper
    {
        // "/x.xaml" is made Relative explicitly: Mono on Unix would read it as an absolute file: URI under RelativeOrAbsolute.
        public static Uri ToUri(string uri)
        {
            if (uri != null && uri.StartsWith("/", StringComparison.Ordinal) && !uri.StartsWith("//", StringComparison.Ordinal))
            {
                return new Uri(uri, UriKind.Relative);
            }
            return new Uri(uri, UriKind.RelativeOrAbsolute);
        }
    }

    public class FragmentNavigationEventArgs : EventArgs
    {
        public string Fragment { get; set; }
    }
}

namespace FirstFloor.ModernUI.Windows
{
    public interface IContent
    {
        void OnFragmentNavigation(FirstFloor.ModernUI.Windows.Navigation.FragmentNavigationEventArgs e);
    }
}
