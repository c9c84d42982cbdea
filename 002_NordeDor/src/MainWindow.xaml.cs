/*
 * Sets up the main window: it adds the version and build date to the title and hides the app to a
 * tray icon when minimized. The tray icon is created with the window, gets its image and
 * double-click handler in the Loaded handler, is shown or hidden on each state change, and is
 * disposed when the window closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows;
using FirstFloor.ModernUI.Windows.Controls;
using Application = System.Windows.Application;

namespace NordeDor
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : ModernWindow
    {
        private System.Windows.Forms.NotifyIcon notifyIcon = new System.Windows.Forms.NotifyIcon();

        public MainWindow()
        {
            InitializeComponent();

            // The build number is read as days after 2000-01-01 and the revision as two-second
            // steps after midnight. For example, Build 6000 and Revision 21600 give 6000 days plus
            // 43200 seconds, which is 12:00 on that day.
            Version version = Assembly.GetEntryAssembly().GetName().Version;
            DateTime buildDate =
                new DateTime(2000, 1, 1)
                    .Add(new TimeSpan(TimeSpan.TicksPerDay*version.Build + TimeSpan.TicksPerSecond*2*version.Revision));
            // Only Major.Minor of the executing assembly goes into the title, followed by the
            // short date from the entry assembly's build and revision.
            Title += $" (Version {Assembly.GetExecutingAssembly().GetName().Version.Major}.{Assembly.GetExecutingAssembly().GetName().Version.Minor} - {buildDate.ToShortDateString()})";
        }


        private void ModernWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The icon comes from the application's own resource. The tray icon stays hidden until
            // the window is first minimized.
            var stream = Application.GetResourceStream(new Uri("pack://application:,,,/icon.ico")).Stream;
            notifyIcon.Icon = new Icon(stream);
            notifyIcon.Visible = false;
            // Double-clicking the tray icon shows the window again and returns it to normal size.
            // StateChanged then hides the icon.
            notifyIcon.DoubleClick +=
                delegate(object sender2, EventArgs args)
                {
                    Show();
                    WindowState = WindowState.Normal;
                };
        }

        private void ModernWindow_Closing(object sender, CancelEventArgs e)
        {
            // Dispose
            notifyIcon.Dispose();
        }

        private void ModernWindow_StateChanged(object sender, EventArgs e)
        {
            // User minimized handler
            if (this.WindowState == WindowState.Minimized)
            {
                // When minimized, the window leaves the taskbar and only the tray icon is left to
                // restore it. Any other state undoes this.
                notifyIcon.Visible = true;
                this.ShowInTaskbar = false;
            }
            else
            {
                notifyIcon.Visible = false;
                this.ShowInTaskbar = true;
            }
        }
    }
}
