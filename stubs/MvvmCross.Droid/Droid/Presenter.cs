// Stand-in for MvvmCross 5's AppCompat view presenter (MvvmCross.Droid.Support.V7.AppCompat): shows a requested view model's activity, fragment or dialog fragment, and closes it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Support.V4.App;
using MvvmCross.Core.Platform;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Droid.Views;
using MvvmCross.Droid.Views.Attributes;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Platform.Exceptions;
using Fragment = Android.Support.V4.App.Fragment;

namespace MvvmCross.Droid.Support.V7.AppCompat
{
    /// <summary>
    /// The view of a view model is the view named after it (XViewModel: XView), else the view whose
    /// ViewModel property has its type, among the activities and fragments of the view assemblies. A view without an attribute is
    /// shown as an activity, a fragment or a dialog fragment by its kind. An activity is started
    /// with an Intent carrying the request; a fragment replaces the content of its container in
    /// the host activity, which is shown first when it is not in front.
    /// </summary>
    public class MvxAppCompatViewPresenter : IMvxViewPresenter
    {
        private readonly IEnumerable<Assembly> _androidViewAssemblies;
        private readonly Dictionary<Type, Type> _viewsByViewModel = new Dictionary<Type, Type>();
        private List<Type> _views;
        private MvxViewModelRequest _pendingRequest;
        private Type _pendingHostViewModelType;

        public MvxAppCompatViewPresenter(IEnumerable<Assembly> androidViewAssemblies)
        {
            _androidViewAssemblies = androidViewAssemblies;
        }

        protected Activity CurrentActivity
        {
            get
            {
                IMvxAndroidCurrentTopActivity top;
                return Mvx.TryResolve(out top) ? top.Activity : AndroidPlatform.CurrentActivity;
            }
        }

        public virtual Task<bool> Show(MvxViewModelRequest request)
        {
            var view = GetViewType(request.ViewModelType);
            var attribute = GetPresentationAttribute(view);
            var dialog = attribute as MvxDialogFragmentPresentationAttribute;
            if (dialog != null)
            {
                return ShowDialogFragment(view, dialog, request);
            }

            var fragment = attribute as MvxFragmentPresentationAttribute;
            return fragment != null
                ? ShowFragment(view, fragment, request)
                : ShowActivity(view, (MvxActivityPresentationAttribute)attribute, request);
        }

        protected virtual Task<bool> ShowActivity(Type view, MvxActivityPresentationAttribute attribute, MvxViewModelRequest request)
        {
            var intent = new Intent(Application.Context, view);
            var instance = (request as MvxViewModelInstanceRequest)?.ViewModelInstance;
            if (instance != null)
            {
                intent.PutExtra(MvxAndroidViewHelper.SubViewModelKey, Mvx.Resolve<IMvxChildViewModelCache>().Cache(instance));
            }
            else
            {
                intent.PutExtra(MvxAndroidViewHelper.LaunchDataKey, new MvxStringDictionaryNavigationSerializer().SerializeObject(request));
            }

            var activity = CurrentActivity;
            if (activity != null)
            {
                activity.StartActivity(intent);
            }
            else
            {
                Application.Context.StartActivity(intent.AddFlags(ActivityFlags.NewTask));
            }

            return Task.FromResult(true);
        }

        protected virtual Task<bool> ShowFragment(Type view, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            var host = CurrentActivity as FragmentActivity;
            var hostType = attribute.ActivityHostViewModelType;
            if (hostType != null && (host == null || !hostType.IsInstanceOfType((host as IMvxView)?.ViewModel)))
            {
                _pendingRequest = request;
                _pendingHostViewModelType = hostType;
                return Show(new MvxViewModelRequest(hostType));
            }

            if (host == null)
            {
                throw new MvxException("No activity in front to show " + view.Name + " in");
            }

            var fragment = CreateFragment(view, request);
            var tag = FragmentJavaName(view);
            var transaction = host.SupportFragmentManager.BeginTransaction().Replace(attribute.FragmentContentId, fragment, tag);
            if (attribute.AddToBackStack)
            {
                transaction.AddToBackStack(tag);
            }

            transaction.Commit();
            return Task.FromResult(true);
        }

        protected virtual Task<bool> ShowDialogFragment(Type view, MvxDialogFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            var host = CurrentActivity as FragmentActivity;
            if (host == null)
            {
                throw new MvxException("No activity in front to show " + view.Name + " over");
            }

            var dialog = (DialogFragment)CreateFragment(view, request);
            dialog.Cancelable = attribute.Cancelable;
            dialog.Show(host.SupportFragmentManager, FragmentJavaName(view));
            return Task.FromResult(true);
        }

        protected virtual Task<bool> CloseActivity(IMvxViewModel viewModel, MvxActivityPresentationAttribute attribute)
        {
            // This stub finishes the last unfinished activity showing this view model, wherever it
            // is in the list; the MvvmCross presenter finishes only the activity in front, and
            // only when that activity shows this view model.
            var activity = AndroidPlatform.Activities.LastOrDefault(a => !a.IsFinishing && (a as IMvxView)?.ViewModel == viewModel);
            activity?.Finish();
            return Task.FromResult(activity != null);
        }

        /// <summary>
        /// Pops the back stack down to the fragment (inclusive), or removes it when it is not on
        /// the back stack.
        /// </summary>
        protected virtual Task<bool> CloseFragment(IMvxViewModel viewModel, MvxFragmentPresentationAttribute attribute)
        {
            var host = CurrentActivity as FragmentActivity;
            if (host == null)
            {
                return Task.FromResult(false);
            }

            var manager = host.SupportFragmentManager;
            var tag = FragmentJavaName(attribute.ViewType);
            if (manager.BackStackEntryCount > 0 && manager.PopBackStackImmediate(tag, Android.Support.V4.App.FragmentManager.PopBackStackInclusive))
            {
                return Task.FromResult(true);
            }

            var fragment = manager.FindFragmentByTag(tag);
            if (fragment == null)
            {
                return Task.FromResult(false);
            }

            manager.BeginTransaction().Remove(fragment).Commit();
            return Task.FromResult(true);
        }

        protected virtual Task<bool> CloseDialogFragment(IMvxViewModel viewModel, MvxDialogFragmentPresentationAttribute attribute)
        {
            var dialog = (CurrentActivity as FragmentActivity)?.SupportFragmentManager.Fragments
                .OfType<DialogFragment>().LastOrDefault(f => (f as IMvxView)?.ViewModel == viewModel);
            dialog?.Dismiss();
            return Task.FromResult(dialog != null);
        }

        public virtual Task<bool> Close(IMvxViewModel viewModel)
        {
            var attribute = GetPresentationAttribute(GetViewType(viewModel.GetType()));
            var dialog = attribute as MvxDialogFragmentPresentationAttribute;
            if (dialog != null)
            {
                return CloseDialogFragment(viewModel, dialog);
            }

            var fragment = attribute as MvxFragmentPresentationAttribute;
            return fragment != null
                ? CloseFragment(viewModel, fragment)
                : CloseActivity(viewModel, (MvxActivityPresentationAttribute)attribute);
        }

        public virtual Task<bool> ChangePresentation(MvxPresentationHint hint)
        {
            var close = hint as MvxClosePresentationHint;
            // Any hint other than a close gives false in this stub, whereas the MvvmCross
            // presenter first offers the hint to the handlers registered with
            // AddPresentationHintHandler.
            return close != null ? Close(close.ViewModelToClose) : Task.FromResult(false);
        }

        /// <summary>
        /// Called when an activity comes in front: a fragment that waited for it as its host is shown.
        /// </summary>
        internal void OnActivityResumed(Activity activity)
        {
            var request = _pendingRequest;
            if (request == null || !_pendingHostViewModelType.IsInstanceOfType((activity as IMvxView)?.ViewModel))
            {
                return;
            }

            _pendingRequest = null;
            _pendingHostViewModelType = null;
            Show(request);
        }

        protected virtual Fragment CreateFragment(Type view, MvxViewModelRequest request)
        {
            var fragment = (Fragment)Activator.CreateInstance(view);
            ((IMvxView)fragment).ViewModel = (request as MvxViewModelInstanceRequest)?.ViewModelInstance
                ?? Mvx.Resolve<IMvxViewModelLoader>().LoadViewModel(request, null);
            return fragment;
        }

        /// <summary>
        /// The fragment's Java name, its tag and back stack name: its [Register] name, else its
        /// namespace in lower case and its name.
        /// </summary>
        protected virtual string FragmentJavaName(Type fragmentType)
        {
            // This stub builds the name from [Register] or from the lower-cased namespace, while
            // the MvvmCross presenter takes the class name that Java reports for the type; for a
            // type without [Register], the two need not agree.
            return fragmentType.GetCustomAttribute<RegisterAttribute>(false)?.Name.Replace('/', '.')
                ?? fragmentType.Namespace.ToLowerInvariant() + "." + fragmentType.Name;
        }

        protected MvxBasePresentationAttribute GetPresentationAttribute(Type view)
        {
            var attribute = view.GetCustomAttributes<MvxBasePresentationAttribute>(true).FirstOrDefault()
                ?? (typeof(DialogFragment).IsAssignableFrom(view) ? new MvxDialogFragmentPresentationAttribute()
                    : typeof(Fragment).IsAssignableFrom(view) ? new MvxFragmentPresentationAttribute()
                    : (MvxBasePresentationAttribute)new MvxActivityPresentationAttribute());
            attribute.ViewType = view;
            return attribute;
        }

        protected Type GetViewType(Type viewModelType)
        {
            lock (_viewsByViewModel)
            {
                Type view;
                if (!_viewsByViewModel.TryGetValue(viewModelType, out view))
                {
                    view = FindView(viewModelType) ?? throw new MvxException("No view for " + viewModelType.FullName);
                    _viewsByViewModel[viewModelType] = view;
                }

                return view;
            }
        }

        private Type FindView(Type viewModelType)
        {
            _views = _views ?? _androidViewAssemblies.Distinct()
                .SelectMany(a => a.GetTypes())
                .Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters && typeof(IMvxView).IsAssignableFrom(t)
                            && (typeof(Activity).IsAssignableFrom(t) || typeof(Fragment).IsAssignableFrom(t)))
                .ToList();
            var name = viewModelType.Name.EndsWith("Model", StringComparison.Ordinal)
                ? viewModelType.Name.Substring(0, viewModelType.Name.Length - "Model".Length)
                : viewModelType.Name + "View";
            return _views.Where(v => v.Name == name).OrderBy(v => v.IsDefined(typeof(MvxBasePresentationAttribute), true) ? 0 : 1).FirstOrDefault()
                ?? _views.FirstOrDefault(v => v.GetProperties().Any(p => p.Name == "ViewModel" && p.PropertyType == viewModelType));
        }
    }
}
