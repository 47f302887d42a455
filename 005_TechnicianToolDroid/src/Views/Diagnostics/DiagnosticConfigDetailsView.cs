/*
 * Shows the diagnostic configuration screen, where odometer and engine-hour readings are typed on
 * in-app KeyboardView panels instead of the system soft keyboard. OnCreateView inflates the bound
 * layout and gives each EditText its own keyboard panel and listener. It also wires touch, focus,
 * text and click handlers, so a panel slides up when its field is touched and slides down when
 * that field loses focus. Every text change passes through PreventDecimalPlace, which trims input
 * to one decimal separator and one digit after it. The checkboxes and their labels pass selection
 * changes to the view model through OdometerCommand and EngineHoursCommand.
 */
using Android.InputMethodServices;
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Droid.Support.V4;
using TechnicianTool.Core;
using MvvmCross.Binding.BindingContext;
using Android.Widget;
using Android.Views.Animations;
using Android.Text;
using Android.App;
using System;
using System.Globalization;
using TechnicianTool.Droid.Classes;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace TechnicianTool.Droid.Views.Diagnostics
{
    [MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.navigationContainerOverTop, true)]
    [Register("techniciantool.droid.views.diagnostics.DiagnosticConfigDetailsView")]
    public class DiagnosticConfigDetailsView : MvxFragment
    {         
        View _view;

        Keyboard _keyBoard;
        EditText _targetView;
        KeyboardView _keyboardViewOdo, _keyboardViewEngine;

        DiagnosticConfigDetailsViewModel viewModel;

        char _currentCultureDecimal = Convert.ToChar(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                      
        /// <summary>
        /// Retaining the instance keeps this fragment object, and with it the cached viewModel,
        /// when the activity is recreated.
        /// </summary>
        public DiagnosticConfigDetailsView() { RetainInstance = true; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {           
            HasOptionsMenu = true;
            base.OnCreateView(inflater, container, savedInstanceState);            
            // Keeps the system soft keyboard hidden for the window, so input comes only from the
            // KeyboardView panels set up below.
            Activity.Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);          

            _view = this.BindingInflate(Resource.Layout.DiagnosticConfigDetails, null);

            var odoEditText = _view.FindViewById<EditText>(Resource.Id.odometerValue);
            var engineEditText = _view.FindViewById<EditText>(Resource.Id.engineHoursValue);

            // The culture's separator picks the engine-hours layout: keyboard_full when it is a
            // dot, keyboard_custom otherwise. The odometer panel gets keyboard_custom_odo in both
            // cases.
            if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ".")
            {                
                _keyBoard = new Keyboard(this.Context, Resource.Xml.keyboard_full);
            }
            else
            {                
                _keyBoard = new Keyboard(this.Context, Resource.Xml.keyboard_custom);
            }            

            _keyboardViewOdo = _view.FindViewById<KeyboardView>(Resource.Id.keyboardViewOdo);
            _keyboardViewOdo.Keyboard = new Keyboard(this.Context, Resource.Xml.keyboard_custom_odo);
            // Each listener is handed one EditText and the panel that serves it, so the two fields
            // never share a listener.
            _keyboardViewOdo.OnKeyboardActionListener = new MyKeyboardListener(Activity, odoEditText, _keyboardViewOdo);
            _keyboardViewOdo.PreviewEnabled = false;

            _keyboardViewEngine = _view.FindViewById<KeyboardView>(Resource.Id.keyboardViewEngine);
            _keyboardViewEngine.Keyboard = _keyBoard;
            _keyboardViewEngine.OnKeyboardActionListener = new MyKeyboardListener(Activity, engineEditText, _keyboardViewEngine);
            _keyboardViewEngine.PreviewEnabled = false;

            // Losing focus, whether to another field, a checkbox click or ClearFocus, slides the
            // odometer panel down and sets it to Gone, which also frees its space in the layout.
            odoEditText.FocusChange += (sender, e) =>
            {
                if (!e.HasFocus)
                {
                    Animation animation = AnimationUtils.LoadAnimation(Activity, Resource.Animation.keyboardview_slide_down);
                    _keyboardViewOdo.StartAnimation(animation);
                    _keyboardViewOdo.Visibility = ViewStates.Gone;
                }
            };
            
            var odoCheckbox = _view.FindViewById<CheckBox>(Resource.Id.odometerCheckBox);
            odoCheckbox.Click += (sender, e) => {
                // Clearing focus first fires the FocusChange handler, so the keyboard panel is
                // hidden before the text may be reset.
                odoEditText.ClearFocus();

                // Unchecking throws away the edit by restoring the original odometer text; the
                // command then runs whether the box is checked or not.
                if (!odoCheckbox.Checked)
                {
                    odoEditText.SetText(ViewModel.OriginalOdometerValue, TextView.BufferType.Editable);
                }

                ViewModel.OdometerCommand.Execute(null);
            };            

            odoEditText.TextChanged += (sender, e) =>
            {
                EditText o = (EditText)sender;
                PreventDecimalPlace(o);
            };

            // Setting Handled to true stops the EditText's own touch handling. Focus, placing the
            // caret at the end of the text and sliding the panel up are all done here instead.
            odoEditText.Touch += (sender, e) =>
            {
                odoEditText.RequestFocus();
                odoEditText.SetSelection(odoEditText.Text.Length);
                Animation animation = AnimationUtils.LoadAnimation(Activity, Resource.Animation.keyboardview_slide_up);
                _keyboardViewOdo.StartAnimation(animation);
                _keyboardViewOdo.Visibility = ViewStates.Visible;
                e.Handled = true;
            };

            // Same touch handling as the odometer field, but it shows the engine-hours panel.
            engineEditText.Touch += (sender, e) =>
            {
                engineEditText.RequestFocus();
                engineEditText.SetSelection(engineEditText.Text.Length);
                Animation animation = AnimationUtils.LoadAnimation(Activity, Resource.Animation.keyboardview_slide_up);
                _keyboardViewEngine.StartAnimation(animation);
                _keyboardViewEngine.Visibility = ViewStates.Visible;
                e.Handled = true;
            };            

            engineEditText.FocusChange += (sender, e) =>
            {
                if (!e.HasFocus)
                {
                    Animation animation = AnimationUtils.LoadAnimation(Activity, Resource.Animation.keyboardview_slide_down);
                    _keyboardViewEngine.StartAnimation(animation);
                    _keyboardViewEngine.Visibility = ViewStates.Gone;
                }
            };            
                        
            var engineCheckbox = _view.FindViewById<CheckBox>(Resource.Id.engineHoursCheckBox);
            engineCheckbox.Click += (sender, e) => {
                engineEditText.ClearFocus();

                if (!engineCheckbox.Checked)
                {
                    engineEditText.SetText(ViewModel.OriginalEngineHoursValue, TextView.BufferType.Editable);
                }

                ViewModel.EngineHoursCommand.Execute(null);
            };            

            engineEditText.TextChanged += (sender, e) =>
            {
                EditText o = (EditText)sender;
                PreventDecimalPlace(o);
            };

            var odometerLabel = _view.FindViewById<TextView>(Resource.Id.odometerLabel);
            var engineLabel = _view.FindViewById<TextView>(Resource.Id.engineLabel);

            // The label works as a second toggle: it sets the checkbox to the opposite of the view
            // model's OdometerSelected and runs the same command. Unlike a checkbox click, it
            // neither clears focus nor restores the original text.
            odometerLabel.Click += (sender, e) => {                
                odoCheckbox.Checked = !ViewModel.OdometerSelected;
                ViewModel.OdometerCommand.Execute(null);
            };            

            // Same as the odometer label, but driven by EngineHoursSelected and
            // EngineHoursCommand.
            engineLabel.Click += (sender, e) => {                
                engineCheckbox.Checked = !ViewModel.EngineHoursSelected;
                ViewModel.EngineHoursCommand.Execute(null);
            };

            return _view;           
        }
               
        /// <summary>
        /// Keeps at most one digit after the culture's decimal separator and at most one separator.
        /// For "12.34" the split gives ["12","34"]; the fractional part has two characters, so the
        /// last one is dropped, leaving "12.3". For "1.2." the split gives three parts, so the
        /// trailing separator is dropped, leaving "1.2". Because RemoveLastChar sets the text,
        /// TextChanged fires again and the check runs once more on the shorter text.
        /// </summary>
        private void PreventDecimalPlace(EditText textField)
        {
            if (!string.IsNullOrEmpty(textField.Text))
            {
                try
                {
                    var text = textField.Text.Split(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.ToCharArray());

                    if (text.Length > 1)
                    {
                        var decimalPlace = text[1];

                        if (decimalPlace.Length > 1)
                        {
                            RemoveLastChar(textField);
                        }
                    }

                    if (text.Length == 3)
                    {
                        RemoveLastChar(textField);
                    }
                }
                catch (Exception)
                {
                    // If do I'm not catch then app crash.
                }
            }
        }

        /// <summary>
        /// Drops the final character, then puts the caret back at the end of the new text so typing
        /// continues from there.
        /// </summary>
        void RemoveLastChar(EditText textField)
        {
            var s = textField.Text.Remove(textField.Text.Length - 1, 1);
            textField.SetText(s, Android.Widget.TextView.BufferType.Editable);
            textField.SetSelection(textField.Text.Length);
        }

        /// <summary>
        /// Casts the framework's view model once and caches it. If the cast yields null, nothing is
        /// cached and the cast is tried again on the next access.
        /// </summary>
        public new DiagnosticConfigDetailsViewModel ViewModel
        {
            get { return this.viewModel ?? (this.viewModel = base.ViewModel as DiagnosticConfigDetailsViewModel); }
        }
    }
}
