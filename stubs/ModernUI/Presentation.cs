// Stand-in for Modern UI for WPF: the menu model (Link, LinkGroup and their collections), plain classes without WPF types.
using System;
using System.Collections.ObjectModel;

namespace FirstFloor.ModernUI.Presentation
{
    public class Link
    {
        public string DisplayName { get; set; }

        public Uri Source { get; set; }
    }

    public class LinkCollection : ObservableCollection<Link>
    {
    }

    public class LinkGroup
    {
        public string DisplayName { get; set; }

        public LinkCollection Links { get; } = new LinkCollection();
    }

    public class LinkGroupCollection : ObservableCollection<LinkGroup>
    {
    }
}
