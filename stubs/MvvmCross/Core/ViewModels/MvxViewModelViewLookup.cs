// Stand-in for MvvmCross 5's view lookup (MvvmCross.Core.ViewModels): which view shows which view model.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.IoC;

namespace MvvmCross.Core.ViewModels
{
    /// <summary>
    /// The view model of a view: the type of its ViewModel property when that is a view model
    /// class, else the view model named as the view plus "Model" (LoginView: LoginViewModel).
    /// </summary>
    public class MvxViewModelViewTypeFinder
    {
        private readonly Dictionary<string, Type> _viewModelsByName;
        private readonly Func<string, string> _viewModelNameOfView;

        /// <summary>
        /// View models are looked up in the given assemblies, or in the registered
        /// IMvxApplication's; the name mapping defaults to appending "Model".
        /// </summary>
        public MvxViewModelViewTypeFinder(IEnumerable<Assembly> viewModelAssemblies, Func<string, string> viewModelNameOfView)
        {
            IMvxApplication application;
            var assemblies = viewModelAssemblies
                ?? (Mvx.TryResolve(out application) ? new[] { application.GetType().Assembly } : new Assembly[0]);
            _viewModelsByName = new Dictionary<string, Type>();
            foreach (var type in assemblies.SelectMany(a => a.CreatableTypes()).Where(t => typeof(IMvxViewModel).IsAssignableFrom(t)))
            {
                _viewModelsByName[type.Name] = type;
            }

            _viewModelNameOfView = viewModelNameOfView ?? (name => name + "Model");
        }

        public Type FindTypeOrNull(Type candidateType)
        {
            if (candidateType.IsAbstract || !typeof(IMvxView).IsAssignableFrom(candidateType))
            {
                return null;
            }

            var typed = candidateType.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(p => p.Name == "ViewModel" && typeof(IMvxViewModel).IsAssignableFrom(p.PropertyType)
                            && !p.PropertyType.IsInterface && !p.PropertyType.IsAbstract)
                .Select(p => p.PropertyType)
                .FirstOrDefault();
            if (typed != null)
            {
                return typed;
            }

            Type byName;
            return _viewModelsByName.TryGetValue(_viewModelNameOfView(candidateType.Name), out byName) ? byName : null;
        }
    }

    public class MvxViewModelViewLookupBuilder
    {
        /// <summary>
        /// View model type to view type, over the views in the given assemblies.
        /// </summary>
        public virtual IDictionary<Type, Type> Build(IEnumerable<Assembly> viewAssemblies, MvxViewModelViewTypeFinder finder = null)
        {
            finder = finder ?? new MvxViewModelViewTypeFinder(null, null);
            var lookup = new Dictionary<Type, Type>();
            foreach (var view in viewAssemblies.SelectMany(a => a.CreatableTypes()))
            {
                var viewModel = finder.FindTypeOrNull(view);
                if (viewModel != null)
                {
                    lookup[viewModel] = view;
                }
            }

            return lookup;
        }
    }
}
