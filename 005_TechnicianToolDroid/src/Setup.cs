using Android.Content;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Platform;
using TechnicianTool.Core;
using TechnicianTool.Core.Interfaces;
using TechnicianTool.Core.Services.Contracts;
using TechnicianTool.Droid.Bindings;
using TechnicianTool.Droid.Classes.Helpers;
using TechnicianTool.Droid.Classes.Http;
using TechnicianTool.Droid.Classes.Services;
using TechnicianTool.Droid.Classes.ViewPresenters;

namespace TechnicianTool.Droid
{
    /// <summary>
    /// The app's start on Android: the platform services, then 004's App, shown through the
    /// app's presenter. The plugins come from the Bootstrap classes of this assembly.
    /// </summary>
    public class Setup : MvxAppCompatSetup
    {
        public Setup(Context applicationContext) : base(applicationContext)
        {
        }

        protected override IMvxApplication CreateApp()
        {
            return new App();
        }

        protected override IMvxViewPresenter CreateViewPresenter()
        {
            return new AppCompatViewPresenter(AndroidViewAssemblies);
        }

        /// <summary>
        /// Registered before App.Initialize, which builds the API client through the configuration
        /// service.
        /// </summary>
        protected override void InitializeFirstChance()
        {
            Mvx.RegisterSingleton<IApplicationConfigurationService>(new ApplicationConfigurationService());
            Mvx.RegisterSingleton<ISettings>(new SharedPreferencesSettings());
            Mvx.RegisterSingleton<IUserInteraction>(new UserInteraction());
            Mvx.RegisterSingleton<IHttpClientProvider>(new HttpClientProvider());
            Mvx.RegisterSingleton<IBarcodeScanner>(new BarcodeScanner());
            base.InitializeFirstChance();
        }

        protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            registry.RegisterFactory(LabelTextColorBinding.Create());
            base.FillTargetFactories(registry);
        }
    }
}
