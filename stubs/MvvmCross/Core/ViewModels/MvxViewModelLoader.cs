// Stand-in for MvvmCross 5's view model loader (MvvmCross.Core.ViewModels): builds a view model through IoC and runs its lifecycle.
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using MvvmCross.Platform;
using MvvmCross.Platform.Exceptions;
using MvvmCross.Platform.IoC;

namespace MvvmCross.Core.ViewModels
{
    public interface IMvxViewModelLoader
    {
        IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState);

        IMvxViewModel LoadViewModel<TParameter>(MvxViewModelRequest request, TParameter param, IMvxBundle savedState);
    }

    public class MvxViewModelLoader : IMvxViewModelLoader
    {
        /// <summary>
        /// MvvmCross's loader takes a collection of view model locators and loads through the one
        /// it finds for the request; this stub builds the view model directly from an IoC
        /// container.
        /// </summary>
        private readonly IMvxIoCProvider _ioc;

        /// <summary>
        /// View models are built by the given container, or by Mvx's when none is given.
        /// </summary>
        public MvxViewModelLoader(IMvxIoCProvider ioc = null)
        {
            _ioc = ioc;
        }

        /// <summary>
        /// The request's own view model when it carries one, else a new one with its lifecycle
        /// run up to the start of Initialize.
        /// </summary>
        public IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState)
        {
            var existing = (request as MvxViewModelInstanceRequest)?.ViewModelInstance;
            if (existing != null)
            {
                return existing;
            }

            var viewModel = Construct(request);
            RunViewModelLifecycle(viewModel, request, savedState);
            viewModel.InitializeTask = StartInitialize(viewModel);
            return viewModel;
        }

        public IMvxViewModel LoadViewModel<TParameter>(MvxViewModelRequest request, TParameter param, IMvxBundle savedState)
        {
            var existing = (request as MvxViewModelInstanceRequest)?.ViewModelInstance;
            if (existing != null)
            {
                return existing;
            }

            var viewModel = Construct(request);
            RunViewModelLifecycle(viewModel, request, savedState);
            var withParameter = viewModel as IMvxViewModel<TParameter>;
            if (withParameter == null)
            {
                throw new MvxException(string.Format("{0} takes no parameter of type {1}", request.ViewModelType.FullName, typeof(TParameter).FullName));
            }

            withParameter.Prepare(param);
            viewModel.InitializeTask = StartInitialize(viewModel);
            return viewModel;
        }

        private IMvxViewModel Construct(MvxViewModelRequest request)
        {
            return (IMvxViewModel)(_ioc ?? Mvx.IoCProvider).IoCConstruct(request.ViewModelType);
        }

        private static void RunViewModelLifecycle(IMvxViewModel viewModel, MvxViewModelRequest request, IMvxBundle savedState)
        {
            var parameters = new MvxBundle(request.ParameterValues);
            viewModel.Init(parameters);
            CallInitMethods(viewModel, parameters);
            if (savedState != null)
            {
                viewModel.ReloadState(savedState);
            }

            viewModel.Start();
            viewModel.Prepare();
        }

        /// <summary>
        /// Calls each public method named Init, its arguments read from the bundle by name.
        /// </summary>
        private static void CallInitMethods(IMvxViewModel viewModel, IMvxBundle parameters)
        {
            var methods = viewModel.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .Where(m => m.Name == "Init" && !m.IsAbstract);
            foreach (var method in methods)
            {
                var arguments = parameters.CreateArgumentList(method.GetParameters(), viewModel.GetType().Name).ToArray();
                try
                {
                    method.Invoke(viewModel, arguments);
                }
                catch (TargetInvocationException e)
                {
                    throw new MvxException(e.InnerException, viewModel.GetType().Name + ".Init failed");
                }
            }
        }

        private static Task StartInitialize(IMvxViewModel viewModel)
        {
            try
            {
                return viewModel.Initialize() ?? Task.CompletedTask;
            }
            catch (Exception e)
            {
                return Task.FromException(e);
            }
        }
    }
}
