/*
 * Sets up the shared dependency container and gives bindings a way to get view models. The static
 * constructor points the service locator at SimpleIoc.Default, empties it, and registers services
 * and view models. Design-time plugin and assignment services are used inside the designer and
 * real ones at run time. Each property reads the container, and it does so in two ways: at run
 * time it returns the cached instance, and in the designer it builds a new one on every read.
 */
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight;
using NordeDor.Model.Settings;
using NordeDor.Model.Assignment;
using NordeDor.Model.Plugin;
using NordeDor.Design;
using NordeDor.Model;
using NordeDor.ViewModels.Games;

namespace NordeDor.ViewModels
{
    /// <summary>
    /// This class contains static references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// Initializes a new instance of the ViewModelLocator class.
        /// </summary>
        static ViewModelLocator()
        {
            // ServiceLocator.Current will resolve from SimpleIoc.Default from now on, which is why
            // the runtime branch of each property can use either one.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            // Clears any earlier registrations so that the Register calls below do not clash with
            // what is already in the container.
            SimpleIoc.Default.Reset();

            if (ViewModelBase.IsInDesignModeStatic)
            {
                SimpleIoc.Default.Register<IPluginService, DesignPluginService>();
                SimpleIoc.Default.Register<IAssignmentService, DesignAssignmentService>();
            }
            else
            {
                SimpleIoc.Default.Register<IPluginService, PluginService>();
                SimpleIoc.Default.Register<IAssignmentService, AssignmentService>();
            }

            // The settings and game integration services are registered the same way in design and
            // run modes.
            SimpleIoc.Default.Register<ISettingsService, SettingsService>();

            SimpleIoc.Default.Register<IGameIntegrationService, GameIntegrationService>();

            // View models are registered by their concrete type. SimpleIoc fills their constructor
            // parameters from the services above, for example IGameIntegrationService for
            // MainViewModel.
            SimpleIoc.Default.Register<MainViewModel>();
            SimpleIoc.Default.Register<SettingsViewModel>();

            // The Games namespace prefix keeps this MainViewModel apart from the top-level one
            // registered just above.
            SimpleIoc.Default.Register<Games.MainViewModel>();
            SimpleIoc.Default.Register<Games.AssignmentEditViewModel>();

        }

        /// <summary>
        /// Gets the Main property.
        /// </summary>
        /// <value>
        /// The Main property.
        /// </value>
        public MainViewModel Main
        {
            get
            {
                if (!ViewModelBase.IsInDesignModeStatic)
                {
                    // GetInstance caches the object, so every binding to Main shares one view
                    // model and its Chroma setup runs only once.
                    return ServiceLocator.Current.GetInstance<MainViewModel>();
                }
                else
                {
                    // In the designer a new, uncached instance is made each time, so no designer
                    // state builds up in the container.
                    return SimpleIoc.Default.GetInstanceWithoutCaching<MainViewModel>();
                }
            }
        }

        /// <summary>
        /// Gets the Settings view model instance.
        /// </summary>
        public SettingsViewModel SettingsViewModel
        {
            get
            {
                if (!ViewModelBase.IsInDesignModeStatic)
                {
                    return ServiceLocator.Current.GetInstance<SettingsViewModel>();
                }
                else
                {
                    return SimpleIoc.Default.GetInstanceWithoutCaching<SettingsViewModel>();
                }
            }
        }

        public Games.MainViewModel GamesMainViewModel
        {
            get
            {
                if (!ViewModelBase.IsInDesignModeStatic)
                {
                    return ServiceLocator.Current.GetInstance<Games.MainViewModel>();
                }
                else
                {
                    return SimpleIoc.Default.GetInstanceWithoutCaching<Games.MainViewModel>();
                }
            }
        }

        public AssignmentEditViewModel AssignmentEditViewModel
        {
            get
            {
                if (!ViewModelBase.IsInDesignModeStatic)
                {
                    return ServiceLocator.Current.GetInstance<AssignmentEditViewModel>();
                }
                else
                {
                    return SimpleIoc.Default.GetInstanceWithoutCaching<AssignmentEditViewModel>();
                }
            }
        }

        /// <summary>
        /// Does nothing. The registered instances stay in the container.
        /// </summary>
        public static void Cleanup()
        {
        }
    }
}
