/*
 * Shows one asset's picture, description and registration above a grid of nine image-button/label
 * slots, filled from five menu entries. The constructor builds the entry list and two parallel
 * lists of slot resource ids. OnCreateView inflates the layout, loads the image, binds the texts
 * and the change-asset button, and lays the entries into the slots. When the view model sets
 * RefreshView to true, each entry's greyed-out state is recomputed and the grid is laid out again.
 * After any click has awaited its view model task, ClearView hides the picture and empties every
 * slot.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Com.Bumptech.Glide;
using Com.Bumptech.Glide.Request;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Views.Attributes;
using System.Collections.Generic;
using TechnicianTool.Core;
using TechnicianTool.Core.ViewModels.MenuPage;
using TechnicianTool.Droid.Classes.Helpers;

namespace TechnicianTool.Droid.Views.MenuPage
{
    /// <summary>
    /// Shown inside the content_frame container of the NavigationViewModel host. The Register name
    /// is the Java class name Android uses to create this fragment.
    /// </summary>
    [MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.content_frame, true)]
    [Register("techniciantool.droid.views.MenuPage.AssetMenuView")]
    public class AssetMenuView : MvxFragment
    {
        TextView assetDescription;
        TextView registrationNumber;
        ImageView _assetImage;
        NavigationView _navigationView;
        View _view;
        /// <summary>
        /// The five menu entries, in a fixed order that GreyOutDiagnosticsAndTripsButtons relies on
        /// when it picks entries by index.
        /// </summary>
        IList<MenuButton> menuButtonList;
        /// <summary>
        /// Slot i is the image button at buttonResIdList[i] together with the label at
        /// buttonTVResIdList[i]. InitButtons indexes both lists by the same slot number, so they
        /// must be the same length.
        /// </summary>
        IList<int> buttonResIdList;
        IList<int> buttonTVResIdList;
        /// <summary>
        /// Backing value for RefreshView. Only setting it to true has any effect on the view.
        /// </summary>
        private bool _refreshView;
        private AssetMenuViewModel viewModel;
        /// <summary>
        /// Maps each slot's button resource id to the click handler currently attached to it, so a
        /// re-layout can detach the old handler first.
        /// </summary>
        private readonly Dictionary<int, System.EventHandler> buttonClickHandlers = new Dictionary<int, System.EventHandler>();

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Lets this fragment add items to the activity's options menu.
            HasOptionsMenu = true;
            // ignore the returned View, we'll just use the one passed to us in OnCreateView
            base.OnCreateView(inflater, container, savedInstanceState);

            _navigationView = NavigationView.Instance;
            // The navigation view is a shared instance that may not exist yet, hence the
            // null-conditional call. Here it switches to a back icon with no badge.
            _navigationView?.SetMenuIconAndBadge(NavigationIcon.Back, false);
            
            // _view must be assigned before SetAssetDetail, InitCangeAssetButton and InitButtons
            // run, because all three look up controls through it.
            _view = this.BindingInflate(Resource.Layout.Page_AssetMenu, null);
            // This set is filled and applied inside SetAssetDetail.
            var set = this.CreateBindingSet<AssetMenuView, AssetMenuViewModel>();
            
            TranslucentHelper.TranslucentNavigationBar(this);

            // Crops the image to a circle and bypasses both Glide caches, so the picture is
            // downloaded again each time the view is created.
            var requestOptions = new RequestOptions()
                .Apply(RequestOptions.CircleCropTransform())
                .Apply(RequestOptions.SkipMemoryCacheOf(true))
                .Apply(RequestOptions.DiskCacheStrategyOf(Com.Bumptech.Glide.Load.Engine.DiskCacheStrategy.None));            

            _assetImage = _view.FindViewById<ImageView>(Resource.Id.imageview_avataricon);
            Glide.With(this).Load(ViewModel.AssetDetailsViewModel.ImageUrl).Apply(requestOptions).Into(_assetImage);
            
            // Fills the text bindings, wires the change-asset button and the RefreshView binding,
            // then places the five entries into the first five slots.
            SetAssetDetail(set);
            InitCangeAssetButton();
            InitButtons(menuButtonList, buttonResIdList, buttonTVResIdList);

            return _view;
        }
        public override void OnPause()
        {
            base.OnPause();
        }
        public override void OnDetach()
        {
            // Restores the normal navigation bar. The same call also runs in OnDestroy.
            TranslucentHelper.NormalNavigationBar(this);
            base.OnDetach();
        }

        public override void OnResume()
        {
            base.OnResume();
            ViewModel.ViewAppearing();
        }

        public override void OnDestroy()
        {
            TranslucentHelper.NormalNavigationBar(this);
            base.OnDestroy();
            // The asset bitmap lives in a static shared by the navigation view. It is disposed and
            // nulled here so a later page sees no stale bitmap.
            if (NavigationView.ImageDirectory.AssetBitmap != null)
            {
                NavigationView.ImageDirectory.AssetBitmap.Dispose();
                NavigationView.ImageDirectory.AssetBitmap = null;
            }
        }

        private void GreyOutDiagnosticsAndTripsButtons()
        {
            // Indexes 0 to 4 map to addMenu, diagnostics, settings, trips and signOut. Diagnostics
            // and trips follow their own flags; the other three follow MenuButtonsEnabled.
            menuButtonList[0].ButtonVisibility = (ViewModel.MenuButtonsEnabled) ? Visibility.Visible : Visibility.GreyedOut;
            menuButtonList[1].ButtonVisibility = (ViewModel.MenuItemEnable_Diagnostics) ? Visibility.Visible : Visibility.GreyedOut;
            menuButtonList[2].ButtonVisibility = (ViewModel.MenuButtonsEnabled) ? Visibility.Visible : Visibility.GreyedOut;
            menuButtonList[3].ButtonVisibility = (ViewModel.MenuItemEnable_Trips) ? Visibility.Visible : Visibility.GreyedOut;
            menuButtonList[4].ButtonVisibility = (ViewModel.MenuButtonsEnabled) ? Visibility.Visible : Visibility.GreyedOut;

            // Re-lays out the grid so the new states reach the controls.
            InitButtons(menuButtonList, buttonResIdList, buttonTVResIdList);
        }

        public bool RefreshView
        {
            get
            {
                return _refreshView;
            }
            set
            {
                _refreshView = value;
                // Setting false only stores the value and leaves the buttons as they are.
                if (_refreshView)
                {
                    // The update touches Android views, so it is marshalled to the UI thread.
                    Activity.RunOnUiThread(() =>
                    {
                        GreyOutDiagnosticsAndTripsButtons();
                    });                    
                }
            }
        }

        public new AssetMenuViewModel ViewModel
        {
            get
            {
                // Caches the cast of the base view model. If that cast gives null, it is retried
                // on each access.
                return viewModel ?? (viewModel = base.ViewModel as AssetMenuViewModel);
            }
        }

        private void InitCangeAssetButton()
        {
            var button = _view.FindViewById<Button>(Resource.Id.button_changeAsset);
            var set = this.CreateBindingSet<AssetMenuView, AssetMenuViewModel>();
            // Bound by the string name "RefreshView", so renaming the property silently breaks
            // this binding.
            set.Bind(this).For("RefreshView")
                .To(vm => vm.RefreshView);
            set.Bind(button).For(b => b.Enabled)
                .To(vm => vm.MenuButtonsEnabled);
            set.Apply();

            // After the change completes, the whole grid and the picture are cleared.
            button.Click += async (o, e) =>
            {
                await ViewModel.ChangeAssetAsync();

                // Workarounds - Backing-out does not refresh View (i.e. view is out of sync with view model).
                ClearView();
            };
        }

        private void InitButtons(IList<MenuButton> _menuButtonList, IList<int> _buttonResIdList, IList<int> _buttonTVResIdList)
        {

            // Points to the next menu entry not yet placed. It moves forward independently of the
            // slot index.
            int currentMenuItemIndex = 0;

            // Example with five visible entries: slots 0 to 4 receive entries 0 to 4. Slots 5 to 8
            // take the else branch and are hidden.
            for (int controlIndex = 0; controlIndex < _buttonResIdList.Count; controlIndex++)
            {
                if (currentMenuItemIndex < _menuButtonList.Count)
                {
                    for (; currentMenuItemIndex < _menuButtonList.Count; currentMenuItemIndex++)
                    {
                        // Entries whose visibility compares below Gone, such as Visible and
                        // GreyedOut, take a slot. Gone entries are skipped without using up a
                        // slot.
                        if (_menuButtonList[currentMenuItemIndex].ButtonVisibility < Visibility.Gone)
                        {
                            InitButton(_menuButtonList[currentMenuItemIndex], _buttonResIdList[controlIndex], _buttonTVResIdList[controlIndex]);
                            // Advanced by hand because break skips the loop's own increment.
                            currentMenuItemIndex++;
                            break;
                        }
                    }
                }
                else
                {
                    // A placeholder whose visibility is Gone makes InitButton hide both the button
                    // and its label.
                    var menuButton = new MenuButton("inVisible", 0, 0, Visibility.Gone);
                    InitButton(menuButton, _buttonResIdList[controlIndex], _buttonTVResIdList[controlIndex]);
                }
            }
        }

        private void InitButton(MenuButton menuButton, int button_resId, int textView_resId)
        {
            var button = _view.FindViewById<ImageButton>(button_resId);
            var tv_button = _view.FindViewById<TextView>(textView_resId);
            

            // Only visible buttons are bound and get a click handler. Greyed-out buttons keep any
            // handler attached earlier.
            if (menuButton.ButtonVisibility.Equals(Visibility.Visible))
            {
                // Visibile
                button.SetImageResource(menuButton.Image_resId);
                button.Visibility = ViewStates.Visible;
                button.SetColorFilter(Colors.TalsaTixGreen);
                button.SetBackgroundResource(Resource.Drawable.MenuButtonDesign_green);

                // A new binding set is created on each layout pass, tying this button's Enabled
                // state to MenuButtonsEnabled.
                var set = this.CreateBindingSet<AssetMenuView, AssetMenuViewModel>();
                set.Bind(button).For(b => b.Enabled)
                    .To(vm => vm.MenuButtonsEnabled);
                set.Apply();

                tv_button.SetText(menuButton.Text_resId);
                tv_button.Visibility = ViewStates.Visible;
                tv_button.SetTextColor(Android.Graphics.Color.White);

                // This runs again on each refresh and after each action, so the handler added
                // earlier for this control is removed before the new one is added.
                if (buttonClickHandlers.TryGetValue(button_resId, out var oldHandler))
                {
                    button.Click -= oldHandler;
                }
                // The entry is captured by the closure. Diagnostics and trips check their enable
                // flag again at click time, so a click made after the flag turned off does
                // nothing.
                System.EventHandler handler = async (o, e) =>
                {

                    if (menuButton.Name == "diagnostics")
                    {
                        if (ViewModel.MenuItemEnable_Diagnostics)
                        {
                            await ViewModel.DoAsyncTask(menuButton.Name);

                            // Workarounds - Backing-out does not refresh View (i.e. view is out of sync with view model).
                            ClearView();
                        }
                    }
                    else if (menuButton.Name == "trips")
                    {
                        if (ViewModel.MenuItemEnable_Trips)
                        {
                            await ViewModel.DoAsyncTask(menuButton.Name);

                            // Workarounds - Backing-out does not refresh View (i.e. view is out of sync with view model).
                            ClearView();
                        }
                    }
                    else
                    {
                        await ViewModel.DoAsyncTask(menuButton.Name);

                        // Workarounds - Backing-out does not refresh View (i.e. view is out of sync with view model).
                        ClearView();
                    }
                };
                // Stores the new handler so the next pass for this slot can detach it.
                buttonClickHandlers[button_resId] = handler;
                button.Click += handler;
            }
            else if (menuButton.ButtonVisibility.Equals(Visibility.GreyedOut))
            {
                // GreyedOut
                button.SetImageResource(menuButton.Image_resId);
                button.SetColorFilter(Colors.MediumGray);

                button.Visibility = ViewStates.Visible;
                button.SetBackgroundResource(Resource.Drawable.MenuButtonDesign);

                tv_button.SetText(menuButton.Text_resId);
                tv_button.Visibility = ViewStates.Visible;
                tv_button.SetTextColor(Colors.LightGray);
            }
            else
            {
                // Neither
                tv_button.Visibility = ViewStates.Gone;
                button.Visibility = ViewStates.Gone;
            }
        }

        private void SetAssetDetail(MvvmCross.Binding.BindingContext.MvxFluentBindingDescriptionSet<AssetMenuView, AssetMenuViewModel> set)
        {
            assetDescription = _view.FindViewById<TextView>(Resource.Id.textview_assetTitle);
            registrationNumber = _view.FindViewById<TextView>(Resource.Id.textview_assetDescription);
            var progressbar_assetLoad = _view.FindViewById<ProgressBar>(Resource.Id.progressBar_assetLoad);
            // Multiplies the spinner drawable's colours by light grey to tint it.
            progressbar_assetLoad.IndeterminateDrawable.SetColorFilter(Colors.LightGray, Android.Graphics.PorterDuff.Mode.Multiply);

            //Bindings
            set.Bind(assetDescription)
                .To(vm => vm.AssetDetailsViewModel.TruncatedDescription);
            set.Bind(registrationNumber)
                .To(vm => vm.AssetDetailsViewModel.Registration);
            set.Apply();
        }

        private void ClearView()
        {
            _view.SetBackgroundColor(Android.Graphics.Color.White);
            _assetImage.Visibility = ViewStates.Invisible;
            // An empty entry list makes InitButtons fill all nine slots with Gone placeholders,
            // hiding every button and label.
            IList<MenuButton> _menuButtonList = new List<MenuButton>();
            InitButtons(_menuButtonList, buttonResIdList, buttonTVResIdList);
        }



        /// <summary>
        /// Builds the entry list and the nine slot ids before any view exists, so OnCreateView can
        /// use them.
        /// </summary>
        public AssetMenuView()
        {
            List<MenuButton> list_1 = new List<MenuButton>()
            {
                new MenuButton("addMenu", Resource.Drawable.add_menu_icon, Resource.String.menu_add, Visibility.Visible),
                new MenuButton("diagnostics", Resource.Drawable.diagnostic_menu_icon, Resource.String.menu_diagnostics, Visibility.Visible),
                new MenuButton("settings", Resource.Drawable.settings_menu_icon, Resource.String.menu_settings, Visibility.Visible),
                new MenuButton("trips", Resource.Drawable.trip_menu_icon, Resource.String.menu_trips, Visibility.Visible),
                new MenuButton("signOut", Resource.Drawable.sign_out_menu_icon, Resource.String.menu_sign_out, Visibility.Visible)            
            };

            menuButtonList = list_1;

            List<int> list_2 = new List<int>()
            {
                Resource.Id.button_1,
                Resource.Id.button_2,
                Resource.Id.button_3,
                Resource.Id.button_4,
                Resource.Id.button_5,
                Resource.Id.button_6,
                Resource.Id.button_7,
                Resource.Id.button_8,
                Resource.Id.button_9
            };

            buttonResIdList = list_2;

            // Label ids in the same slot order as the button ids above.
            List<int> list_3 = new List<int>()
            {
                Resource.Id.textview_1,
                Resource.Id.textview_2,
                Resource.Id.textview_3,
                Resource.Id.textview_4,
                Resource.Id.textview_5,
                Resource.Id.textview_6,
                Resource.Id.textview_7,
                Resource.Id.textview_8,
                Resource.Id.textview_9
            };

            buttonTVResIdList = list_3;
        }
    }

    /// <summary>
    /// Plain holder for one menu entry. Name selects the view model task, and the two resource ids
    /// give the icon and the label text.
    /// </summary>
    class MenuButton
    {
        private string name;
        private int text_resId;
        private int image_resId;
        private Visibility visibility;

        /// <summary>
        /// Note that the image id comes before the text id in the parameter order.
        /// </summary>
        public MenuButton(string _name, int _image_resId, int _text_resId, Visibility _visibility)
        {
            Name = _name;
            Text_resId = _text_resId;
            Image_resId = _image_resId;
            ButtonVisibility = _visibility;
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public int Text_resId
        {
            get { return text_resId; }
            set { text_resId = value; }
        }

        public int Image_resId
        {
            get { return image_resId; }
            set { image_resId = value; }
        }

        public Visibility ButtonVisibility
        {
            get { return visibility; }
            set { visibility = value; }
        }
    }

}
