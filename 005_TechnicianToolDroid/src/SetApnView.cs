/*
 * Fragment for entering an APN, username and password and sending them to the connected device
 * over the shared Bluetooth LE service. Save checks the fields, stores one APN parameter on the
 * service and calls SaveParameterValues. Failures are shown as toasts. Data messages from the
 * device arrive through a subscription made on resume and removed on destroy, and they are parsed
 * into the view model's APN result, which decides whether a success or an error alert is shown.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Views.Attributes;
using TechnicianTool.Core;
using MvvmCross.Platform;
using TechnicianTool.Core.Services.Contracts;
using TechnicianTool.Common;
using TechnicianTool.Droid.Classes.Bluetooth;
using System.Collections.Generic;
using TechnicianTool.Core.Models;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using TechnicianTool.Droid.Classes.Helpers;
using MvvmCross.Plugins.Messenger;
using TechnicianTool.Core.Converters;

namespace TechnicianTool.Droid
{
	[MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.content_frame, addToBackStack: true)]
	[Register("techniciantool.droid.SetApnView")]
	public class SetApnView : MvxFragment
	{
		private View _view;
		private EditText apn;
		private EditText username;
		private EditText password;
		private Button save;
		protected IMvxMessenger Messenger;
		private ISharedBluetoothLeService _sharedBluetoothLeService;

		/// <summary>
		/// Resolves the messenger and the shared Bluetooth service from the MvvmCross container
		/// when the fragment is built.
		/// </summary>
		public SetApnView()
		{
			Messenger = Mvx.Resolve<IMvxMessenger>();
			_sharedBluetoothLeService = Mvx.Resolve<ISharedBluetoothLeService>();
		}
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			HasOptionsMenu = true;
			base.OnCreateView(inflater, container, savedInstanceState);

			_view = this.BindingInflate(Resource.Layout.setApnView, null);

			apn = _view.FindViewById<EditText>(Resource.Id.edtApnControl);
			username = _view.FindViewById<EditText>(Resource.Id.edtUsername);
			password = _view.FindViewById<EditText>(Resource.Id.edtPassword);
			save = _view.FindViewById<Button>(Resource.Id.buttonSave);

			// Clears the service's existing message subscriptions before OnResume adds this view's
			// data subscription.
			_sharedBluetoothLeService.UnsubscribeFromMessages();

			apn.FocusChange += (sender, args) =>
			{
				SetEditTextBG(apn, args.HasFocus);
			};

			username.FocusChange += (sender, args) =>
			{
				SetEditTextBG(username, args.HasFocus);
			};

			password.FocusChange += (sender, args) =>
			{
				SetEditTextBG(password, args.HasFocus);
			};

			save.Click += (sender, args) =>
			{
				// Moving focus to the button triggers the focus handlers, so the field being
				// edited loses its green border before the keyboard is hidden.
				save.RequestFocus();

				InputMethodManager imm = (InputMethodManager)_view.Context.GetSystemService(Context.InputMethodService);
				imm.HideSoftInputFromWindow(_view.WindowToken, HideSoftInputFlags.None);

				// An empty APN and a missing service connection both lead to the ApnEmptyError
				// toast.
				if (!string.IsNullOrEmpty(apn.Text) && BluetoothLE.ServiceConnection != null)
				{

					// Username and password must be both filled or both empty. Any other talsatix is
					// rejected before anything is sent.
					if ((!string.IsNullOrEmpty(username.Text) && !string.IsNullOrEmpty(password.Text))
						|| (string.IsNullOrEmpty(username.Text) && string.IsNullOrEmpty(password.Text)))
					{
						// Replaces the service's parameter list with a single APN entry. Its
						// values come from the view model's ApnName, Username and Password, not
						// directly from the EditText controls.
						_sharedBluetoothLeService.DeviceParameters = new List<BluetoothParameterModel>
						  {
							  new BluetoothParameterModel
							  {
								  ParameterEntity = Core.BluetoothEnums.DeviceParameter.APN,
								  ParameterItems = new List<ParameterItem>
								  {
									  new ParameterItem(typeof(string), ViewModel.ApnName, 130),
									  new ParameterItem(typeof(string), ViewModel.Username, 42),
									  new ParameterItem(typeof(string), ViewModel.Password, 42),
								  }
							  }
						  };

						// Any return value other than "Success" shows the save error. On success
						// nothing is shown here, and the alerts in OnDataReceived report the
						// outcome.
						if (BluetoothLE.ServiceConnection.SaveParameterValues() != "Success")
						{
							Mvx.Resolve<IUserInteraction>().ToastErrorAlert(LanguageResolver.SaveApnError, gravity: ToastGravity.Center);
						}
					}
					else
					{

						Mvx.Resolve<IUserInteraction>().ToastErrorAlert(LanguageResolver.SaveApnError, gravity: ToastGravity.Center);
					}

				}
				else
				{
					Mvx.Resolve<IUserInteraction>().ToastErrorAlert(LanguageResolver.ApnEmptyError, gravity: ToastGravity.Center);
				}

			};


			return _view;
		}

		public override void OnResume()
		{
			base.OnResume();

			// Subscribes only when no token is held, so resuming again does not add a second
			// handler. The subscription lasts through pauses until OnDestroy.
			if (_sharedBluetoothLeService.DataMessageToken == null)
			{
				_sharedBluetoothLeService.DataMessageSubscribe(async (bdm) =>
				{
					await OnDataReceived(bdm);
				});
			}
		}

		public override void OnPause()
		{
			base.OnPause();
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			_sharedBluetoothLeService.DataMessageUnsubscribe();
		}

		/// <summary>
		/// Runs on both gaining and losing focus, and asks for the soft keyboard each time. The
		/// border is green only while the field has focus.
		/// </summary>
		private void SetEditTextBG(EditText et, bool hasFocus)
		{
			InputMethodManager imm = (InputMethodManager)_view.Context.GetSystemService(Context.InputMethodService);
			imm.ShowSoftInput(et, ShowFlags.Implicit);

			if (hasFocus)
			{
				et.SetBackgroundResource(Resource.Drawable.textLayoutBorderGreen);
			}
			else
			{
				et.SetBackgroundResource(Resource.Drawable.textLayoutBorder);
			}

			// Padding is set again after the background change, because a new background drawable
			// can replace the view's padding.
			et.SetPadding(5, 0, 0, 10);
		}

		/// <summary>
		/// Ignores a null message, a blank payload, and a payload that deserializes to null or to
		/// an empty dictionary keyed by DeviceParameter. Otherwise the converter builds
		/// ApnDataResult, IsSavedSuccessful picks the alert, and both branches clear IsLoading.
		/// </summary>
		public async System.Threading.Tasks.Task OnDataReceived(BluetoothDataMessage bdm)
		{
			ParameterDataConverter converter = new ParameterDataConverter();

			if (bdm != null)
			{

				if (!string.IsNullOrWhiteSpace(bdm.HexStringsSerialized))
				{
					var list = JsonConverterBase<Dictionary<Core.BluetoothEnums.DeviceParameter, string>>.Deserialize(bdm.HexStringsSerialized);
					if (list != null && list.Count > 0)
					{
						ViewModel.ApnDataResult = converter.GetApnData(list);

						if (ViewModel.IsSavedSuccessful)
						{
							Mvx.Resolve<IUserInteraction>().Alert(string.Format(LanguageResolver.ApnSavedSuccess), null, headerText: LanguageResolver.ApnCompleteHeader);
							ViewModel.IsLoading = false;
						}
						else
						{
							Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.ApnError, null, headerText: LanguageResolver.ApnErrorHeader);
							ViewModel.IsLoading = false;
						}
					}
				}

			}
		}

		private SetApnViewModel viewModel;

		/// <summary>
		/// The View Model for this view
		/// </summary>
		public new SetApnViewModel ViewModel => viewModel ?? (viewModel = base.ViewModel as SetApnViewModel);

	}
}
