/*
 * Implements a soft keyboard listener that writes into one EditText and hides its KeyboardView.
 * Keystrokes are handled in OnRelease: delete trims the last character, enter fades out and hides
 * the keyboard, and any other key appends the label character of a KeyEvent built from its key
 * code. After each text change the caret is moved to the end of the text. The remaining callbacks
 * of the interface do nothing.
 */
using System;
using Android.InputMethodServices;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Activity = Android.App.Activity;
using KeyEvent = Android.Views.KeyEvent;

namespace TechnicianTool.Droid
{
    public class MyKeyboardListener : Java.Lang.Object, KeyboardView.IOnKeyboardActionListener
    {
        /// <summary>
        /// The listener edits this field directly rather than sending key events to it.
        /// </summary>
        private readonly EditText _editText;
        private readonly KeyboardView _keyboardView;
        private readonly Activity _activity;

        public MyKeyboardListener(Activity activity, EditText editText, KeyboardView keyboardView)
        {
            _activity = activity;
            _editText = editText;
            _keyboardView = keyboardView;
        }

        public void OnKey([GeneratedEnum] Keycode primaryCode, [GeneratedEnum] Keycode[] keyCodes)
        {
            var time = DateTime.Now.Ticks;
            KeyEvent theEvent = new KeyEvent(time, time, KeyEventActions.Down, primaryCode, 0);
        }

        public void OnPress([GeneratedEnum] Keycode primaryCode)
        {
        }

        public void OnRelease([GeneratedEnum] Keycode primaryCode)
        {
            var time = DateTime.Now.Ticks;
            // The event is built only to read DisplayLabel for the default case; its timestamps
            // play no part.
            KeyEvent theEvent = new KeyEvent(time, time, KeyEventActions.Down, primaryCode, 0);
            switch (primaryCode)
            {
                case Keycode.Del:
                    if (!string.IsNullOrEmpty(_editText.Text))
                    {
                        // Removes one character from the end; for example, "ab3" becomes "ab" and
                        // the caret is then placed at index 2. An empty or null text is left
                        // unchanged.
                        _editText.Text = _editText.Text.Remove(_editText.Text.Length - 1, 1);
                        _editText.SetSelection(_editText.Text.Length);
                    }
                    break;
                case Keycode.Enter:
                {
                    // The fade-out is started before Visibility is set to Gone, so the view goes
                    // away at once.
                    var ani = Android.Views.Animations.AnimationUtils.LoadAnimation(_activity,
                        Resource.Animation.anim_fade_out);
                    _keyboardView.StartAnimation(ani);
                    _keyboardView.Visibility = ViewStates.Gone;
                }
                    break;
                default:
                    // DisplayLabel is the printed label of the key, so a digit key appends that
                    // digit; the text is rebuilt as a new string on each keystroke.
                    _editText.Text = _editText.Text + ((char) theEvent.DisplayLabel);
                    _editText.SetSelection(_editText.Text.Length);
                    break;
            }
        }

        public void OnText(ICharSequence text)
        {
        }

        public void SwipeDown()
        {
        }

        public void SwipeLeft()
        {
        }

        public void SwipeRight()
        {
        }

        public void SwipeUp()
        {
        }
    }
}
