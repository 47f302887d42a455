/*
 * A base fragment for selection screens: it shows a bound list with a search field that slides in
 * or out as the list scrolls. CreateView must run first, because it inflates the layout and stores
 * the list, search field and root view that every other member reads. List scroll-state changes
 * compare the first visible position with the last one recorded and set _isScrollingDown. The
 * Scroll handler and those state changes then call ShowSearchBar or HideSearchBar, which flip
 * _searchBarIsVisible and animate both views. The soft keyboard is hidden when the search field
 * loses focus and when Resume runs.
 */
using Android.App;
using Android.Graphics;
using Android.Views.Animations;
using Android.OS;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Binding.Views;
using Android.Views.InputMethods;
using MvvmCross;
using TechnicianTool.Core;
using TechnicianTool.Common;

namespace TechnicianTool.Droid.Views.Base
{
    public class SelectionsBaseView : MvvmCross.Droid.Support.V4.MvxFragment, View.IOnClickListener
    {
        private EditText _searchText;
        private MvxListView _listview;
        /// <summary>
        /// Offset used by the hide animation. It stays 0 until the first Scroll event sets it to
        /// the search field's height, and any value of 1 or less makes HandleScroll measure it
        /// again.
        /// </summary>
        private float _scrollDistance = 0;
        private bool _isScrollingDown = false;
        private bool _searchBarIsVisible = false;
        private View _view;
        private IMenuItem _doneItem;
        /// <summary>
        /// First visible list position recorded at the last touch or fling state change. It starts
        /// at 0.
        /// </summary>
        private int _lastTopVisibleItem;

        public SelectionsBaseView() : base()
        {
            //This is to make the fragment retained when doing orientation changes. 
            this.RetainInstance = true;
        }

        public NavigationFrom NavigationFrom { get; set; }

        /// <summary>
        /// Derived views call this with their layout id. The layout must contain
        /// lst_refine_search_menu, editTextRefineProductFamilySearch and progressBarRefine, or the
        /// lookups below return null and the next member access throws.
        /// </summary>
        protected View CreateView(int layoutId)
        {
            // Lets this fragment take part in the options menu, which OptionsItemSelected and
            // OnClick rely on.
            this.HasOptionsMenu = true;

            _view = this.BindingInflate(layoutId, null);
            _listview = _view.FindViewById<MvvmCross.Platforms.Android.Binding.Views.MvxListView>(Resource.Id.lst_refine_search_menu);
            _listview.Adapter = new Classes.Adapters.SelectionsAdapter(Activity, (IMvxAndroidBindingContext)BindingContext);

            _listview.ScrollStateChanged += HandleScrollStateChanged;

            _listview.Scroll += HandleScroll;

            _searchText = _view.FindViewById<EditText>(Resource.Id.editTextRefineProductFamilySearch);
            // When focus leaves the search field, the keyboard is closed through the root view's
            // window token.
            _searchText.FocusChange += (sender, e) => {
                if (!e.HasFocus)
                {
                    InputMethodManager imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                    imm.HideSoftInputFromWindow(_view.WindowToken, 0);
                }

            };
            var progressBar = _view.FindViewById<ProgressBar>(Resource.Id.progressBarRefine);
            progressBar.IndeterminateDrawable.SetColorFilter(Colors.LightGray, PorterDuff.Mode.Multiply);

            return _view;
        }

        /// <summary>
        /// Reads _view, so it needs CreateView to have run first.
        /// </summary>
        protected void Resume()
        {
            base.OnResume();
            
            InputMethodManager imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
            imm.HideSoftInputFromWindow(_view.WindowToken, 0);
        }

        /// <summary>
        /// Only non-tablet devices forward the item to the activity. The method always returns
        /// false, so the fragment never reports the item as consumed.
        /// </summary>
        protected bool OptionsItemSelected(IMenuItem item)
        {
            
            if (Mvx.IoCProvider.Resolve<IApplicationConfigurationService>().GetDeviceType() != DeviceTypeEnum.Tablet)
            {
                Activity.OnOptionsItemSelected(item);
            }
            
            return false;

        }

        void ShowSearchBar()
        {
            _searchBarIsVisible = true;
            // The list slides from its current Y offset back to 0 over 50 ms. FillAfter keeps it
            // at the end position once the animation stops.
            var listAnimation = new TranslateAnimation(_listview.GetX(), _listview.GetX(), _listview.GetY(), 0f)
            {
                Duration = 50,
                FillAfter = true
            };
            _listview.StartAnimation(listAnimation);
            // The field is made visible before its animation starts, so the slide-in is drawn.
            _searchText.Visibility = ViewStates.Visible;
            var searchAnimation = new TranslateAnimation(_searchText.GetX(), _searchText.GetX(), _searchText.GetY(), 0f)
            {
                Duration = 50,
                FillBefore = true
            };
            _searchText.StartAnimation(searchAnimation);
        }

        void HideSearchBar()
        {
            _searchBarIsVisible = false;
            // The field slides up by its own height. For example, with a 48 px field and
            // _scrollDistance of 48, it ends at -48 over 100 ms before being set to Gone.
            var searchAnimation = new TranslateAnimation(_searchText.GetX(), _searchText.GetX(), _searchText.GetY(), -_scrollDistance)
            {
                Duration = 100,
                FillAfter = true
            };
            _searchText.StartAnimation(searchAnimation);
            _searchText.Visibility = ViewStates.Gone;
            var listAnimation = new TranslateAnimation(_listview.GetX(), _listview.GetX(), _listview.GetY(), _searchText.GetY())
            {
                Duration = 50,
                FillAfter = true
            };
            _listview.StartAnimation(listAnimation);
        }

        /// <summary>
        /// On the first call, while _scrollDistance is still 0, both flags become true, so neither
        /// branch animates. If the search field has not been laid out yet, its Height is 0 and this
        /// setup repeats on every scroll event. After that, the method acts on the direction last
        /// stored by HandleScrollStateChanged.
        /// </summary>
        void HandleScroll(object sender, AbsListView.ScrollEventArgs e)
        {
            if (_scrollDistance <= 1)
            {
                _searchBarIsVisible = true;
                _isScrollingDown = true;
                _scrollDistance = _searchText.Height;
            }

            if (_isScrollingDown)
            {
                if (!_searchBarIsVisible)
                {
                    ShowSearchBar();
                }
            }

            else
            {
                if (!_isScrollingDown && _searchBarIsVisible)
                {
                    HideSearchBar();
                }
            }
        }

        /// <summary>
        /// Acts only for this fragment's list and only in the fling or touch-scroll states. For
        /// example, with _lastTopVisibleItem at 3, a position of 5 sets _isScrollingDown false and
        /// hides the bar, while a position of 1 sets it true and shows the bar.
        /// </summary>
        private void HandleScrollStateChanged(object sender, AbsListView.ScrollStateChangedEventArgs e)
        {
            if (e.View.Id == _listview.Id)
            {
                var scrollState = e.ScrollState;
                switch (scrollState)
                {
                    case ScrollState.Fling:
                    case ScrollState.TouchScroll:
                        var currentFirstVisibleItem = _listview.FirstVisiblePosition;
                        if (currentFirstVisibleItem > _lastTopVisibleItem)
                        {
                            _isScrollingDown = false;
                            if (_searchBarIsVisible)
                            {
                                HideSearchBar();
                            }
                        }
                        else if (currentFirstVisibleItem < _lastTopVisibleItem)
                        {
                            _isScrollingDown = true;
                            if (!_searchBarIsVisible)
                            {
                                ShowSearchBar();
                            }
                        }

                        // The position is stored even when it has not changed, so the next
                        // comparison starts from here.
                        _lastTopVisibleItem = currentFirstVisibleItem;

                        break;
                }
            }
        }

        /// <summary>
        /// The view model's DoneCommand runs first; the done item is then passed on as a menu
        /// selection.
        /// </summary>
        public void OnClick(View v)
        {
            ViewModel.DoneCommand.Execute(null);
            OnOptionsItemSelected(_doneItem);
        }

        /// <summary>
        /// The setter casts to MessengerBaseViewModel, so any value that is not one throws
        /// InvalidCastException.
        /// </summary>
        public new ISelections ViewModel { get { return (ISelections) base.ViewModel; } set { base.ViewModel = (MessengerBaseViewModel)value; } }
    }
}
