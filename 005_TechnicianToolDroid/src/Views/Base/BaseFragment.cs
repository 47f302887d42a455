/*
 * Gives MvvmCross fragments a strongly typed ViewModel: the new property hides the base one and
 * casts on read, so both names reach the same stored view model.
 */
using System;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;

namespace TechnicianTool.Droid.Views.Base
{
    public abstract class BaseFragment<TViewModel> : MvxFragment, IMvxFragmentView<TViewModel> where TViewModel : class, IMvxViewModel
    {
        protected BaseFragment() { }

        protected BaseFragment(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public new TViewModel ViewModel
        {
            get { return (TViewModel)base.ViewModel; }
            set { base.ViewModel = value; }
        }
    }
}
