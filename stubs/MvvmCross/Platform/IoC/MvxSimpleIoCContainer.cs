// Stand-in for MvvmCross 5's IoC container (MvvmCross.Platform.IoC): registrations, singletons and constructor injection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.Platform.Exceptions;

namespace MvvmCross.Platform.IoC
{
    public interface IMvxIoCProvider
    {
        bool CanResolve<T>() where T : class;
        bool CanResolve(Type type);
        T Resolve<T>() where T : class;
        object Resolve(Type type);
        bool TryResolve<T>(out T resolved) where T : class;
        bool TryResolve(Type type, out object resolved);
        T GetSingleton<T>() where T : class;
        object GetSingleton(Type type);
        void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class;
        void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class;
        void RegisterSingleton(Type tInterface, object theObject);
        void RegisterSingleton(Type tInterface, Func<object> theConstructor);
        void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom;
        void RegisterType<TInterface>(Func<TInterface> constructor) where TInterface : class;
        void RegisterType(Type tFrom, Type tTo);
        void RegisterType(Type t, Func<object> constructor);
        T IoCConstruct<T>() where T : class;
        object IoCConstruct(Type type);
        void CallbackWhenRegistered<T>(Action<T> action) where T : class;
    }

    public class MvxIoCResolveException : MvxException
    {
        public MvxIoCResolveException(string message) : base(message)
        {
        }

        public MvxIoCResolveException(Exception innerException, string message) : base(innerException, message)
        {
        }
    }

    /// <summary>
    /// Resolves registered types; a singleton registered by factory is built once, on first resolve;
    /// a type registered as dynamic is built anew on each resolve, its constructor parameters
    /// resolved from the container.
    /// </summary>
    public class MvxSimpleIoCContainer : IMvxIoCProvider
    {
        private static readonly object InstanceLock = new object();
        private static MvxSimpleIoCContainer _instance;

        private readonly object _lock = new object();
        private readonly Dictionary<Type, Resolver> _resolvers = new Dictionary<Type, Resolver>();
        private readonly Dictionary<Type, List<Action>> _waiters = new Dictionary<Type, List<Action>>();

        /// <summary>
        /// Builds a container on first read when none exists; in MvvmCross, Instance stays null
        /// until a container is constructed or Initialize runs.
        /// </summary>
        public static IMvxIoCProvider Instance
        {
            get
            {
                lock (InstanceLock)
                {
                    return _instance ?? (_instance = new MvxSimpleIoCContainer());
                }
            }
        }

        /// <summary>
        /// Starts a fresh container, dropping every registration; a setup calls this first.
        /// </summary>
        public static IMvxIoCProvider Initialize()
        {
            // Always replaces the current container, unlike MvvmCross, where Initialize returns
            // the container already made and keeps its registrations.
            lock (InstanceLock)
            {
                return _instance = new MvxSimpleIoCContainer();
            }
        }

        private class Resolver
        {
            public bool IsSingleton;
            public object Instance;
            public bool HasInstance;
            public Func<object> Factory;
        }

        public bool CanResolve<T>() where T : class
        {
            return CanResolve(typeof(T));
        }

        public bool CanResolve(Type type)
        {
            lock (_lock)
            {
                return _resolvers.ContainsKey(type);
            }
        }

        public T Resolve<T>() where T : class
        {
            return (T)Resolve(typeof(T));
        }

        public object Resolve(Type type)
        {
            object resolved;
            if (!TryResolve(type, out resolved))
            {
                throw new MvxIoCResolveException("Failed to resolve type " + type.FullName);
            }

            return resolved;
        }

        public bool TryResolve<T>(out T resolved) where T : class
        {
            object value;
            var found = TryResolve(typeof(T), out value);
            resolved = (T)value;
            return found;
        }

        public bool TryResolve(Type type, out object resolved)
        {
            Resolver resolver;
            lock (_lock)
            {
                if (!_resolvers.TryGetValue(type, out resolver))
                {
                    resolved = null;
                    return false;
                }
            }

            resolved = Resolve(resolver);
            return true;
        }

        private object Resolve(Resolver resolver)
        {
            if (!resolver.IsSingleton)
            {
                return resolver.Factory();
            }

            lock (resolver)
            {
                if (!resolver.HasInstance)
                {
                    resolver.Instance = resolver.Factory();
                    resolver.HasInstance = true;
                }

                return resolver.Instance;
            }
        }

        public T GetSingleton<T>() where T : class
        {
            return (T)GetSingleton(typeof(T));
        }

        public object GetSingleton(Type type)
        {
            Resolver resolver;
            lock (_lock)
            {
                _resolvers.TryGetValue(type, out resolver);
            }

            if (resolver == null || !resolver.IsSingleton)
            {
                throw new MvxIoCResolveException("No singleton registered for type " + type.FullName);
            }

            return Resolve(resolver);
        }

        public void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class
        {
            RegisterSingleton(typeof(TInterface), theObject);
        }

        public void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class
        {
            RegisterSingleton(typeof(TInterface), () => theConstructor());
        }

        public void RegisterSingleton(Type tInterface, object theObject)
        {
            Register(tInterface, new Resolver { IsSingleton = true, Instance = theObject, HasInstance = true });
        }

        public void RegisterSingleton(Type tInterface, Func<object> theConstructor)
        {
            Register(tInterface, new Resolver { IsSingleton = true, Factory = theConstructor });
        }

        public void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom
        {
            RegisterType(typeof(TFrom), typeof(TTo));
        }

        public void RegisterType<TInterface>(Func<TInterface> constructor) where TInterface : class
        {
            RegisterType(typeof(TInterface), () => constructor());
        }

        public void RegisterType(Type tFrom, Type tTo)
        {
            RegisterType(tFrom, () => IoCConstruct(tTo));
        }

        public void RegisterType(Type t, Func<object> constructor)
        {
            Register(t, new Resolver { Factory = constructor });
        }

        private void Register(Type type, Resolver resolver)
        {
            List<Action> waiters;
            lock (_lock)
            {
                _resolvers[type] = resolver;
                if (_waiters.TryGetValue(type, out waiters))
                {
                    _waiters.Remove(type);
                }
            }

            if (waiters != null)
            {
                foreach (var waiter in waiters)
                {
                    waiter();
                }
            }
        }

        public T IoCConstruct<T>() where T : class
        {
            return (T)IoCConstruct(typeof(T));
        }

        /// <summary>
        /// Builds the type through its public constructor with the most parameters, each parameter
        /// resolved from the container, or given its default value when it is optional.
        /// </summary>
        public object IoCConstruct(Type type)
        {
            var constructor = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public)
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault();
            if (constructor == null)
            {
                throw new MvxIoCResolveException("No public constructor for type " + type.FullName);
            }

            var arguments = new List<object>();
            foreach (var parameter in constructor.GetParameters())
            {
                object value;
                if (TryResolve(parameter.ParameterType, out value))
                {
                    arguments.Add(value);
                }
                else if (parameter.IsOptional)
                {
                    arguments.Add(parameter.DefaultValue);
                }
                else
                {
                    throw new MvxIoCResolveException(string.Format("Failed to resolve parameter {0} ({1}) of {2}",
                        parameter.Name, parameter.ParameterType.FullName, type.FullName));
                }
            }

            try
            {
                return constructor.Invoke(arguments.ToArray());
            }
            catch (TargetInvocationException e)
            {
                throw new MvxIoCResolveException(e.InnerException, "Failed to construct " + type.FullName);
            }
        }

        public void CallbackWhenRegistered<T>(Action<T> action) where T : class
        {
            lock (_lock)
            {
                if (!_resolvers.ContainsKey(typeof(T)))
                {
                    List<Action> waiters;
                    if (!_waiters.TryGetValue(typeof(T), out waiters))
                    {
                        _waiters[typeof(T)] = waiters = new List<Action>();
                    }

                    waiters.Add(() => action(Resolve<T>()));
                    return;
                }
            }

            action(Resolve<T>());
        }
    }
}
