/*
 * Fragment for editing two readings, odometer and engine hours, each entered through its own
 * on-screen KeyboardView instead of the system soft keyboard. Touching a field shows its keyboard
 * with a slide-up animation, and losing focus hides it with a slide-down. Ticking or unticking a
 * field's checkbox, or tapping its label, runs the matching view-model command; unticking the
 * checkbox first puts back the field's original value. Each text change is checked so that at most
 * one decimal separator and one digit after it stay in the field. The file also holds a converter
 * that maps a bool to an accent or grey colour.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Views.Attributes;
using MvvmCross.Binding.Droid.BindingContext;
using TechnicianTool.Core;

using Android.InputMethodServices;
using System.Globalization;
using MvvmCross.Plugins.Color;
using MvvmCross.Platform.UI;
using MvvmCross.Binding.Converters;
using MvvmCross.Binding;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;

namespace TechnicianTool.Droid
{
    [MvxFragmentPresentation(
        typeof(NavigationViewModel),
        Resource.Id.content_frame,
        addToBackStack: true)]
    [Register("techniciantool.droid.DiagnosticConfigDetailsView")]
    public class DiagnosticConfigDetailsView : MvxFragment
    {
        View _view;
        private Keyboard _keyBoard;
        private Android.Widget.EditText _targetView;
        private KeyboardView _keyboardViewOdo, _keyboardViewEngine;


        char CurrentCultureDecimal = Convert.ToChar(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);

        public DiagnosticConfigDetailsView()
        {
            // Keeps this fragment instance when the activity is recreated, for example on
            // rotation, instead of building a new one.
            RetainInstance = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true; 
            base.OnCreateView(inflater, container, savedInstanceState);

            // The system keyboard stays hidden so that only the custom KeyboardViews appear for
            // input.
            Activity.Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);

            _view = this.BindingInflate(Resource.Layout.diagnostic_config_details, null);

            var odoEditText = _view.FindViewById<EditText>(Resource.Id.edit_odo);
            var engineEditText = _view.FindViewById<EditText>(Resource.Id.edit_engine);

            // The engine keyboard's decimal key follows the current culture, so its output matches
            // the separator that PreventDecimalPlace splits on.
            if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ".")
            {
                _keyBoard = new Keyboard(this.Context, Resource.Xml.decimal9CharKeyboardDot);
            }
            else
            {
                _keyBoard = new Keyboard(this.Context, Resource.Xml.decimal9CharKeyboardComma);
            }

            _keyboardViewOdo = _view.FindViewById<KeyboardView>(Resource.Id.odoKeyboardView);
            // The odometer keyboard is built from a layout without a period or comma key, so only
            // the engine field gets a decimal key.
            _keyboardViewOdo.Keyboard = new Keyboard(this.Context, Resource.Xml.decimal9CharKeyboardNoPeriodOrComma);
            _keyboardViewOdo.OnKeyboardActionListener = new MyKeyboardListener(this.Activity, odoEditText, _keyboardViewOdo);
            _keyboardViewOdo.PreviewEnabled = false;

            _keyboardViewEngine = _view.FindViewById<KeyboardView>(Resource.Id.engineKeyboardView);
            _keyboardViewEngine.Keyboard = _keyBoard;
            _keyboardViewEngine.OnKeyboardActionListener = new MyKeyboardListener(this.Activity, engineEditText, _keyboardViewEngine);
            _keyboardViewEngine.PreviewEnabled = false;

            // The odometer field's own focus-loss handler slides its keyboard down; the checkbox
            // handler's ClearFocus leads here.
            odoEditText.FocusChange += (sender, e) =>
            {
                if (!e.HasFocus)
                {
                    var animate = Android.Views.Animations.AnimationUtils.LoadAnimation(Activity, Resource.Animation.SlideDown);
                    _keyboardViewOdo.StartAnimation(animate);
                    _keyboardViewOdo.Visibility = ViewStates.Gone;
                }
            };

            var chk1 = _view.FindViewById<CheckBox>(Resource.Id.check_odo);
            chk1.Click += (sender, e) =>
            {
                odoEditText.ClearFocus();
                // When the box is unticked, the field goes back to the view model's original
                // odometer value before the command runs.
                if (chk1.Checked== false)
                {
                    odoEditText.SetText(ViewModel.OriginalOdometerValue, TextView.BufferType.Editable);
                }
                ViewModel.OdometerCommand.Execute(null);
            };



            odoEditText.TextChanged += (sender, e) =>
            {
                EditText field = (EditText)sender;
                PreventDecimalPlace(field);
            };


            // Touching the field focuses it, puts the caret at the end and slides the odometer
            // keyboard up. Setting Handled consumes the touch, so the EditText's own touch
            // handling does not run.
            odoEditText.Touch += (sender, e) => {
                odoEditText.RequestFocus();
                odoEditText.SetSelection(odoEditText.Text.Length);

                var animate = Android.Views.Animations.AnimationUtils.LoadAnimation(Activity, Resource.Animation.SlideUp);
                _keyboardViewOdo.StartAnimation(animate);
                _keyboardViewOdo.Visibility = ViewStates.Visible;

                e.Handled = true;
            };
         

            engineEditText.Touch += (sender, e) =>
            {
                engineEditText.RequestFocus();
                engineEditText.SetSelection(engineEditText.Text.Length);

                var animate = Android.Views.Animations.AnimationUtils.LoadAnimation(Activity, Resource.Animation.SlideUp);
                _keyboardViewEngine.StartAnimation(animate);
                _keyboardViewEngine.Visibility = ViewStates.Visible;

                e.Handled = true;
            };
            // Hides the engine keyboard when the field loses focus, for example after its checkbox
            // is clicked.
            engineEditText.FocusChange += (sender, e) =>
            {
                if (!e.HasFocus)
                {
                    var animate = Android.Views.Animations.AnimationUtils.LoadAnimation(Activity, Resource.Animation.SlideDown);
                    _keyboardViewEngine.StartAnimation(animate);
                    _keyboardViewEngine.Visibility = ViewStates.Gone;
                }
            };

            var chk2 = _view.FindViewById<CheckBox>(Resource.Id.check_engine);
            chk2.Click += (sender, e) =>
            {
                engineEditText.ClearFocus();
                // When the box is unticked, the engine-hours field goes back to its original value
                // before EngineHoursCommand runs.
                if (chk2.Checked == false)
                {
                    engineEditText.SetText(ViewModel.OriginalEngineHoursValue, TextView.BufferType.Editable);
                }
                ViewModel.EngineHoursCommand.Execute(null);
            };

            

            engineEditText.TextChanged += (sender, e) =>
            {
                EditText field = (EditText)sender;
                PreventDecimalPlace(field);
            };

            var text1 = _view.FindViewById<TextView>(Resource.Id.odoText);
            var text2 = _view.FindViewById<TextView>(Resource.Id.engineText);

            text1.Click += (sender, e) =>
            {
                // Tapping the label sets the checkbox to the opposite of the view model's current
                // OdometerSelected flag, then runs the same command as a checkbox click.
                chk1.Checked = !ViewModel.OdometerSelected;
                ViewModel.OdometerCommand.Execute(null);

            };
            text2.Click += (sender, e) =>
            {
                chk2.Checked = !ViewModel.EngineHoursSelected;
                ViewModel.EngineHoursCommand.Execute(null);

            };

            return _view;
        }

        /// <summary>
        /// Trims the field to one decimal separator and one digit after it. For example, "12.34"
        /// splits into ["12","34"]; the second part is longer than one character, so the last
        /// character is removed to give "12.3". Text with two separators splits into three parts
        /// and also loses its last character.
        /// </summary>
        void PreventDecimalPlace(EditText textField)
        {
            if (!string.IsNullOrEmpty(textField.Text))
            {
                try
                {
                    var DecimalSplit = textField.Text.Split(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.ToCharArray());
                    // Applies when there is a separator and more than one character follows the
                    // first one.
                    if (DecimalSplit.Length > 1)
                    {
                        if (DecimalSplit[1].Length > 1)
                        {
                            RemoveLastChar(textField);
                        }
                    }
                    if (DecimalSplit.Length == 3)
                    {
                        RemoveLastChar(textField);
                    }
                }
                catch (Exception)
                { }
            }
        }
        /// <summary>
        /// Drops the last character and moves the caret to the end. SetText raises TextChanged
        /// again, so PreventDecimalPlace checks the shortened text once more.
        /// </summary>
        void RemoveLastChar(EditText textField)
        {
            string _str = textField.Text.Remove(textField.Text.Length - 1);
            textField.SetText(_str, TextView.BufferType.Editable);
            textField.SetSelection(textField.Text.Length);
        }

        DiagnosticConfigDetailsViewModel viewModel;

        public DiagnosticConfigDetailsViewModel ViewModel
        {
            // Casts the base view model once and caches it; the result is null if the base view
            // model is of another type.
            get { return viewModel ?? (viewModel = base.ViewModel as DiagnosticConfigDetailsViewModel); }
        }
    }

    /// <summary>
    /// Binding converter that gives the accent colour for true and opaque dark grey for false.
    /// </summary>
    public class BoolToColorConverter : MvxColorValueConverter
    {
        // true
        private static readonly MvxColor TrueBGColor = Core.Colors.AccentColor;

        // false
        private static readonly MvxColor FalseBGColor = new MvxColor(85, 85, 85, 0xFF);

        protected override MvxColor Convert(object value, object parameter, CultureInfo culture)
        {
            // The value is cast directly, so a non-bool value throws InvalidCastException.
            var isVisible = (bool)value;

            if (!isVisible) return FalseBGColor;
            return TrueBGColor;
        }
    }

}
