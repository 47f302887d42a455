// Stand-in for MvvmCross 5's static service locator `Mvx` (MvvmCross.Platform), over the IoC container.
using System;
using MvvmCross.Platform.IoC;

namespace MvvmCross.Platform
{
    /// <summary>
    /// Lacks MvvmCross 5's LazyConstructAndRegisterSingleton and its Trace, Warning and Error
    /// methods.
    /// </summary>
    public static class Mvx
    {
        /// <summary>
        /// The container itself, as MvvmCross 6 callers reach it.
        /// </summary>
        public static IMvxIoCProvider IoCProvider => MvxSimpleIoCContainer.Instance;

        public static bool CanResolve<TService>() where TService : class => IoCProvider.CanResolve<TService>();

        public static bool CanResolve(Type serviceType) => IoCProvider.CanResolve(serviceType);

        public static TService Resolve<TService>() where TService : class => IoCProvider.Resolve<TService>();

        public static object Resolve(Type serviceType) => IoCProvider.Resolve(serviceType);

        public static bool TryResolve<TService>(out TService service) where TService : class => IoCProvider.TryResolve(out service);

        public static TService GetSingleton<TService>() where TService : class => IoCProvider.GetSingleton<TService>();

        public static void RegisterSingleton<TInterface>(TInterface service) where TInterface : class => IoCProvider.RegisterSingleton(service);

        public static void RegisterSingleton<TInterface>(Func<TInterface> serviceConstructor) where TInterface : class => IoCProvider.RegisterSingleton(serviceConstructor);

        public static void RegisterSingleton(Type tInterface, object service) => IoCProvider.RegisterSingleton(tInterface, service);

        public static void RegisterSingleton(Type tInterface, Func<object> serviceConstructor) => IoCProvider.RegisterSingleton(tInterface, serviceConstructor);

        public static void ConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
        {
            IoCProvider.RegisterSingleton<TInterface>(IoCProvider.IoCConstruct<TType>());
        }

        public static void RegisterType<TInterface, TType>() where TInterface : class where TType : class, TInterface => IoCProvider.RegisterType<TInterface, TType>();

        public static void RegisterType<TInterface>(Func<TInterface> constructor) where TInterface : class => IoCProvider.RegisterType(constructor);

        public static void RegisterType(Type tInterface, Type tType) => IoCProvider.RegisterType(tInterface, tType);

        public static T IocConstruct<T>() where T : class => IoCProvider.IoCConstruct<T>();

        public static object IocConstruct(Type t) => IoCProvider.IoCConstruct(t);

        public static void CallbackWhenRegistered<T>(Action<T> action) where T : class => IoCProvider.CallbackWhenRegistered(action);
    }
}
