/*
 * Shows an MvvmCross-bound layout inside an Android Dialog. The layout constructor applies the
 * custom dialog style, builds a binding context, sets the view model as its data context and then
 * inflates the layout through the binding inflater, so bindings in the layout resolve against that
 * view model. DataContext and ViewModel both read and write through BindingContext, so neither
 * works before BindingContext is assigned.
 */
using System;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Core.ViewModels;

namespace TechnicianTool.Droid
{
    public class CustomDialog : Dialog, IMvxBindingContextOwner
    {

        public CustomDialog(Context context, int layout, IMvxViewModel viewModel) : this(context, Resource.Style.CustomDialogStyle)
        {
            // The context supplies the layout inflater holder only if it implements that
            // interface; otherwise the cast yields null.
            BindingContext = new MvxAndroidBindingContext(context, context as IMvxLayoutInflaterHolder, null);
            ViewModel = viewModel;
            // Runs after ViewModel is assigned so the bindings created during inflation see the
            // right data context.
            Init(layout);
        }

        public CustomDialog(Context context, int themeResId)
            : base(context, themeResId)
        {
        }

        protected CustomDialog(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        protected CustomDialog(Context context, bool cancelable, IDialogInterfaceOnCancelListener cancelListener)
            : base(context, cancelable, cancelListener)
        {
        }

        protected CustomDialog(Context context, bool cancelable, EventHandler cancelHandler)
            : base(context, cancelable, cancelHandler)
        {
        }

        void Init(int layout)
        {
            SetContentView(layout);
        }

        public override void SetContentView(int layoutResID)
        {
            // Inflating with BindingInflate rather than a plain inflater attaches the layout's
            // binding attributes to this dialog's BindingContext.
            var view = this.BindingInflate(layoutResID, null);
            base.SetContentView(view);
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext { get { return BindingContext.DataContext; } set { BindingContext.DataContext = value; } }

        public IMvxViewModel ViewModel { get { return DataContext as IMvxViewModel; } set { DataContext = value; } }


        /// <summary>
        /// When selectText is true, input must be an EditText or the cast throws; its whole text is
        /// selected before the keyboard appears.
        /// </summary>
        void ShowSoftKeyboard(View input, bool selectText)
        {
            if (selectText)
            {
                var textEdit = (EditText) input;
                textEdit.SelectAll();
            }
            // The keyboard request waits about 100 ms on a pool thread and then returns to the UI
            // thread through OwnerActivity, so OwnerActivity must be set when this runs.
            ThreadPool.QueueUserWorkItem(o =>
            {
                Thread.Sleep(100);
                OwnerActivity.RunOnUiThread(() =>
                {
                    var imm = (InputMethodManager)input.Context.GetSystemService("input_method");
                    imm.ShowSoftInput(input, ShowFlags.Implicit);
                });
            });
        }
    }
}
