/*
 * Extends the MvvmCross AppCompat presenter so fragment navigation stays in step with the shared
 * NavigationView instance. Showing a fragment marks its view model's menu item selected, and
 * closing one unmarks it. A request tagged with the BackTo mode is handled by NavigationView
 * alone. Activity navigation, closing and presentation hints go straight to the base class.
 */
using MvvmCross.Platform;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Droid.Views.Attributes;
using MvvmCross.Core.ViewModels;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using TechnicianTool.Common.Enums;

namespace TechnicianTool.Droid.Classes.ViewPresenters
{
    public class AppCompatViewPresenter : MvxAppCompatViewPresenter
    {
        /// <summary>
        /// This is refreshed from NavigationView.Instance on every fragment show or close, so it
        /// may be null.
        /// </summary>
        protected NavigationView navigationView;

        /// <summary>
        /// Resolved from the IoC container on each access.
        /// </summary>
        protected IMvxViewModelLoader MvxViewModelLoader => Mvx.IoCProvider.Resolve<IMvxViewModelLoader>();

        public AppCompatViewPresenter(IEnumerable<Assembly> AndroidViewAssemblies)
            : base(AndroidViewAssemblies)
        {
        }

        public override Task<bool> Show(MvxViewModelRequest request)
        {
			var res = base.Show(request);

			return res;
		}

        protected override Task<bool> ShowActivity(Type view, MvxActivityPresentationAttribute attribute, MvxViewModelRequest request)
        {
            var state = base.ShowActivity(view, attribute, request);
            return state;
        }

        protected override Task<bool> CloseActivity(IMvxViewModel viewModel, MvxActivityPresentationAttribute attribute)
        {
            var state = base.CloseActivity(viewModel, attribute);
            return state;
        }

        protected override Task<bool> ShowFragment(Type view, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            navigationView = NavigationView.Instance;
            navigationView?.ViewModel?.ManageSelectedMenuItems(request.ViewModelType, true);
            // Requests with presentation values skip NavigationView.ShowFragment: they either go
            // back or fall through to the base presenter.
            if (request.PresentationValues != null)
            {
                // The key is the enum's full type name, so callers must add the value under that
                // same string.
                var key = typeof(NavigationMode).ToString();
                if (request.PresentationValues.ContainsKey(key))
                {
                    // If parsing fails, Mode holds the enum's default value.
                    Enum.TryParse(request.PresentationValues[key], out NavigationMode Mode);
                    if (Mode == NavigationMode.BackTo)
                    {
                        navigationView?.NavigateBackToFragment(view);
                        // Returns success without calling the base presenter, so the base never
                        // shows this fragment.
                        return Task.FromResult(true);
                    }
                }
            }
            else
            {
                navigationView?.ShowFragment(request.ViewModelType);
            }
            return base.ShowFragment(view, attribute, request);
        }

        protected override Task<bool> CloseFragment(IMvxViewModel viewModel, MvxFragmentPresentationAttribute attribute)
        {
            navigationView = NavigationView.Instance;
            navigationView?.ViewModel?.ManageSelectedMenuItems(viewModel.GetType(), false);
            if (navigationView != null)
            {
                // The navigation view is told first, then the base presenter closes the fragment.
                navigationView.CloseFragment();
            }

            return base.CloseFragment(viewModel, attribute);
        }

        public override Task<bool> Close(IMvxViewModel viewModel)
        {
            var res = base.Close(viewModel);

            return res;
        }

        public override Task<bool> ChangePresentation(MvxPresentationHint hint)
        {
            var res = base.ChangePresentation(hint);

            return res;
        }

    }
}
