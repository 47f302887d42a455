/*
 * A search screen, shown as an MvvmCross fragment, that inflates the search layout with bindings,
 * clears the search field and manages the soft keyboard around it. Pressing the keyboard's search
 * action calls GetAssets on the bound view model. The submit button's handler only hides the
 * keyboard. Focus changes on the field show or hide the keyboard. The field asks for focus as soon
 * as the view is built.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Views.Attributes;
using TechnicianTool.Core;
using TechnicianTool.Core.ViewModels;
using TechnicianTool.Droid;

namespace TechnicianTool.Droid
{
	/// <summary>
	/// Hosts the fragment in the navigation activity's content frame; the true argument adds the
	/// transaction to the back stack.
	/// </summary>
	[MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.content_frame, true)]
	[Register("techniciantool.droid.AssetsSearchView")]
	public class AssetsSearchView : MvxFragment
	{
		
		public override global::Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
		{
			// Lets this fragment take part in the host activity's options menu.
			HasOptionsMenu = true;
			base.OnCreateView(inflater, container, savedInstanceState);
			var view = this.BindingInflate(Resource.Layout.search_view, null, true);
			Button btn_submit = view.FindViewById<Button>(Resource.Id.search_submit_button);
			EditText search_select = view.FindViewById<EditText>(Resource.Id.search_edittext);

			search_select.Text = string.Empty;
			search_select.EditorAction += (sender, e) => 
			{
				// Other editor actions, such as done or next, are ignored here.
				if (e.ActionId == ImeAction.Search)
				{
					(ViewModel as AssetsSearchViewModel).GetAssets();
				}
				// Leaves the event unconsumed, so the editor's default handling still runs.
				e.Handled = false;
			};
			
			btn_submit.Click += (sender, e) => { 
				InputMethodManager inputMM = (InputMethodManager) Activity.GetSystemService(Android.Content.Context.InputMethodService);
				inputMM.HideSoftInputFromWindow(search_select.WindowToken, HideSoftInputFlags.None);
			};

			// Losing focus hides the keyboard using the root view's window token; gaining focus
			// both shows and toggles it.
			search_select.FocusChange += (sender, e) =>
			{
				if (!e.HasFocus)
				{
					InputMethodManager inputMethodManager = (InputMethodManager)Activity.GetSystemService(Android.Content.Context.InputMethodService);
					inputMethodManager.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);

				}
				else
				{
					InputMethodManager inputMethodManager = (InputMethodManager)Activity.GetSystemService(Android.Content.Context.InputMethodService);
					inputMethodManager.ShowSoftInput(search_select, ShowFlags.Implicit);
					inputMethodManager.ToggleSoftInput(ShowFlags.Implicit, HideSoftInputFlags.ImplicitOnly);
				}
			};
			// Starts with focus in the field, so the focus handler's show branch can open the
			// keyboard.
			search_select.RequestFocus();


			return view;
		}
	}
}
