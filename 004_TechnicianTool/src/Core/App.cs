/*
 * Sets up the MvvmCross application and its IoC container, and holds two small helper types.
 * Initialize first registers types by name suffix, then registers specific singletons, and finally
 * sets the start object with the navigation service. The order matters:
 * ConstructAndRegisterSingleton builds the instance immediately, so anything it depends on must
 * already be registered. LinkerPreserve holds a typeof reference to the SQLite blob cache type.
 */
using System;
using System.Reflection;

using AutoMapper;

using MvvmCross.Core.Navigation;
using MvvmCross.Core.ViewModels;

using MvvmCross.Platform;
using MvvmCross.Platform.IoC;

using TechnicianTool.Core;

namespace TechnicianTool.Core
{
    using Akavache.Sqlite3;
    using TechnicianTool.Core.Services;
    using TechnicianTool.Core.Services.Contracts;
    using TechnicianTool.Core.ViewModels;
    using TechnicianTool.Core.ViewModels.Interfaces;
    using TechnicianTool.Mobile.Api.Client;

    [Preserve]
    public static class LinkerPreserve
    {
        static LinkerPreserve()
        {
            // Any attempt to initialize this class throws, and the runtime wraps the exception in
            // a TypeInitializationException.
            throw new Exception(typeof(SQLitePersistentBlobCache).FullName);
        }
    }

    /// <summary>
    /// Defined locally, so applying [Preserve] above uses this type.
    /// </summary>
    public class PreserveAttribute : Attribute
    {
        public PreserveAttribute()
        {

        }
    }

    public class App : MvxApplication
    {
        /// <summary>
        /// Manager and Service types are registered against their interfaces as lazy singletons, so
        /// CacheManager is created on the first ICacheManager resolve.
        /// </summary>
        public override void Initialize()
        {                
            // Cannot Use FromAssembly or RegisterList
            CreatableTypes()
                .EndingWith("Manager")
                .AsInterfaces()
                .RegisterAsLazySingleton();

            // ViewModels below are registered as dynamic, so each resolve creates a new instance.
            CreatableTypes()
                .EndingWith("Service")
                .AsInterfaces()
                .RegisterAsLazySingleton();

            // Default to "Dynamic Registration" (MvxIoCProvider) 
            CreatableTypes()
                .EndingWith("ViewModel")
                .AsTypes()
                .RegisterAsDynamic();

            // The mapper loads every profile in this assembly and builds mapped types through the
            // container.
            Mvx.RegisterSingleton<IMapper>(new Mapper(new MapperConfiguration(cfg => cfg.AddMaps(Assembly.GetExecutingAssembly())),
                type => Mvx.Resolve(type)));

            Mvx.ConstructAndRegisterSingleton<IUserSettings, UserSettings>();            

            // ApiDataService.Instance() is called here, during Initialize, rather than on first
            // resolve.
            Mvx.RegisterSingleton<ITechnicianToolMobileApiClient>(ApiDataService.Instance());            
                        
            // Because this uses a factory, the service is built on the first resolve, not here.
            Mvx.RegisterSingleton<ISharedBluetoothLeService>(() => new SharedBluetoothLeService());

            // This helper is built now, before AssetDetailsViewModel below, which is also built at
            // once and may take it as a dependency.
            Mvx.ConstructAndRegisterSingleton<IAssetDetailsViewModelHelper, AssetDetailsViewModelHelper>();

            // One set of asset details, shared by the asset menu's screens.
            Mvx.ConstructAndRegisterSingleton<IAssetDetailsViewModel, AssetDetailsViewModel>();

            // The navigation service is resolved here and handed to the custom start object.
            var _navService = Mvx.Resolve<IMvxNavigationService>();

            this.RegisterAppStart(new CustomApplicationStart(_navService));
        }

    }
}
