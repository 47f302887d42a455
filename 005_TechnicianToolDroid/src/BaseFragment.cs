/*
 * Gives MvvmCross fragments a `ViewModel` property typed as `TViewModel` by casting the untyped
 * view model kept by `MvxFragment`. It offers a parameterless constructor and the `(IntPtr,
 * JniHandleOwnership)` constructor that the Android runtime uses to wrap an existing Java object.
 */
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using System;

namespace TechnicianTool.Droid
{
    public abstract class BaseFragment<TViewModel> : MvxFragment, IMvxFragmentView<TViewModel> where TViewModel : class, IMvxViewModel
    {
        protected BaseFragment()
        {
        }

        protected BaseFragment(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public new TViewModel ViewModel
        {
            // An explicit cast, so a stored view model of another type throws
            // `InvalidCastException`, while null passes through.
            get { return (TViewModel)base.ViewModel; }
            set { base.ViewModel = (IMvxViewModel)value; }
        }
    }
}
