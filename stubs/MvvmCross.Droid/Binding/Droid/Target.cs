// Stand-in for MvvmCross 5's Android target bindings (MvvmCross.Binding.Droid.Target): Text, Click, Visible, Hidden, Checked and DrawableName, and the default target of each kind of view.
using System;
using System.Diagnostics;
using System.Windows.Input;
using Android.Text;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Platform;

namespace MvvmCross.Binding.Droid.Target
{
    public static class MvxAndroidTargetBindings
    {
        private static IMvxTargetBindingFactoryRegistry _default;

        /// <summary>
        /// The registry set up by Setup, or one with the Android bindings alone.
        /// </summary>
        internal static IMvxTargetBindingFactory Factory
        {
            get
            {
                IMvxTargetBindingFactoryRegistry registry;
                if (Mvx.TryResolve(out registry))
                {
                    return registry;
                }

                if (_default == null)
                {
                    var filled = new MvxTargetBindingFactoryRegistry();
                    Fill(filled);
                    _default = filled;
                }

                return _default;
            }
        }

        /// <summary>
        /// Adds the bindings that are more than setting a property: Text (two-way on an EditText),
        /// Click (a command; its CanExecute enables the view), Visible and Hidden (bool), Checked
        /// (two-way), DrawableName (a drawable looked up by name). Other names set the view's
        /// property of that name.
        /// </summary>
        public static void Fill(IMvxTargetBindingFactoryRegistry registry)
        {
            // Only six names are registered here, far fewer than MvvmCross's Android binding
            // builder adds. The builder also adds DrawableId and Bitmap for image views, among
            // others.
            registry.RegisterCustomBindingFactory<TextView>("Text", view => new MvxTextViewTextTargetBinding(view));
            registry.RegisterCustomBindingFactory<View>("Click", view => new MvxViewClickBinding(view));
            registry.RegisterCustomBindingFactory<View>("Visible", view => new MvxViewVisibleBinding(view, false));
            registry.RegisterCustomBindingFactory<View>("Hidden", view => new MvxViewVisibleBinding(view, true));
            registry.RegisterCustomBindingFactory<CompoundButton>("Checked", view => new MvxCompoundButtonCheckedTargetBinding(view));
            registry.RegisterCustomBindingFactory<ImageView>("DrawableName", view => new MvxImageViewDrawableNameTargetBinding(view));
        }

        /// <summary>
        /// The target of a binding that names none: Click for a button or plain view, Checked for
        /// a check box, Text for other text views, ItemsSource for a list.
        /// </summary>
        public static string DefaultTargetName(Type type)
        {
            if (typeof(CompoundButton).IsAssignableFrom(type))
            {
                return "Checked";
            }

            if (typeof(Button).IsAssignableFrom(type))
            {
                return "Click";
            }

            if (typeof(TextView).IsAssignableFrom(type))
            {
                return "Text";
            }

            if (typeof(MvxListView).IsAssignableFrom(type))
            {
                return "ItemsSource";
            }

            return "Click";
        }
    }

    internal sealed class MvxTextViewTextTargetBinding : MvxConvertingTargetBinding<TextView, string>
    {
        private bool _subscribed;

        public MvxTextViewTextTargetBinding(TextView target)
            : base(target)
        {
        }

        public override MvxBindingMode DefaultMode => Target is EditText ? MvxBindingMode.TwoWay : MvxBindingMode.OneWay;

        protected override void SetValueImpl(TextView target, string value)
        {
            value = value ?? string.Empty;
            if (target.Text != value)
            {
                target.Text = value;
            }
        }

        public override void SubscribeToEvents()
        {
            Target.AfterTextChanged += OnAfterTextChanged;
            _subscribed = true;
        }

        private void OnAfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            FireValueChanged(Target.Text);
        }

        protected override void Dispose(bool isDisposing)
        {
            if (_subscribed)
            {
                Target.AfterTextChanged -= OnAfterTextChanged;
                _subscribed = false;
            }
        }
    }

    internal sealed class MvxViewClickBinding : MvxConvertingTargetBinding<View, ICommand>
    {
        private ICommand _command;

        public MvxViewClickBinding(View target)
            : base(target)
        {
            target.Click += OnClick;
        }

        private void OnClick(object sender, EventArgs e)
        {
            var command = _command;
            if (command != null && command.CanExecute(null))
            {
                command.Execute(null);
            }
        }

        protected override void SetValueImpl(View target, ICommand value)
        {
            if (_command != null)
            {
                _command.CanExecuteChanged -= OnCanExecuteChanged;
            }

            _command = value;
            if (_command != null)
            {
                _command.CanExecuteChanged += OnCanExecuteChanged;
            }

            RefreshEnabled();
        }

        private void OnCanExecuteChanged(object sender, EventArgs e)
        {
            RefreshEnabled();
        }

        private void RefreshEnabled()
        {
            Target.Enabled = _command != null && _command.CanExecute(null);
        }

        protected override void Dispose(bool isDisposing)
        {
            Target.Click -= OnClick;
            if (_command != null)
            {
                _command.CanExecuteChanged -= OnCanExecuteChanged;
            }
        }
    }

    internal sealed class MvxViewVisibleBinding : MvxConvertingTargetBinding<View, bool>
    {
        private readonly bool _hidden;

        public MvxViewVisibleBinding(View target, bool hidden)
            : base(target)
        {
            _hidden = hidden;
        }

        protected override void SetValueImpl(View target, bool value)
        {
            target.Visibility = value != _hidden ? ViewStates.Visible : ViewStates.Gone;
        }
    }

    internal sealed class MvxCompoundButtonCheckedTargetBinding : MvxConvertingTargetBinding<CompoundButton, bool>
    {
        private bool _subscribed;

        public MvxCompoundButtonCheckedTargetBinding(CompoundButton target)
            : base(target)
        {
        }

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        protected override void SetValueImpl(CompoundButton target, bool value)
        {
            target.Checked = value;
        }

        public override void SubscribeToEvents()
        {
            Target.CheckedChange += OnCheckedChange;
            _subscribed = true;
        }

        private void OnCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            FireValueChanged(e.IsChecked);
        }

        protected override void Dispose(bool isDisposing)
        {
            if (_subscribed)
            {
                Target.CheckedChange -= OnCheckedChange;
                _subscribed = false;
            }
        }
    }

    internal sealed class MvxImageViewDrawableNameTargetBinding : MvxConvertingTargetBinding<ImageView, string>
    {
        public MvxImageViewDrawableNameTargetBinding(ImageView target)
            : base(target)
        {
        }

        protected override void SetValueImpl(ImageView target, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                target.SetImageResource(0);
                return;
            }

            var resources = target.Context.Resources;
            var id = resources.GetIdentifier(value, "drawable", target.Context.PackageName);
            if (id == 0)
            {
                Trace.WriteLine("MvxBind: no drawable named " + value);
                return;
            }

            target.SetImageResource(id);
        }
    }
}
