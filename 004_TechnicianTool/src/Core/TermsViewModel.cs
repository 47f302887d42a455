/*
 * View model for the terms and conditions screen. It exposes title, body and back-button texts
 * read from LanguageResolver, and a back command that closes the screen. Initialize resolves the
 * user settings from the Mvx container before calling the base initialization.
 */
using System.Windows.Input;
using System.Threading.Tasks;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace TechnicianTool.Core
{
    public class TermsViewModel : MessengerBaseViewModel, IMvxViewModel
    {

        #region Private Declarations

        /// <summary>
        /// Readonly, and assigned once in the constructor, so BackCommand always returns the same
        /// instance.
        /// </summary>
        readonly IMvxAsyncCommand _backCommand;

        string navigateFrom;

        /// <summary>
        /// Name of the back-arrow drawable, with "ic_arrow_back" as the default; setting it raises
        /// a change notice so the view can swap the icon.
        /// </summary>
        private string _backArrowDrawable = "ic_arrow_back";
        #endregion Private Declarations

        #region Data Members

        private IUserSettings _userSettings;

        #region Using Databinding (PROPERTY)

        public string BackArrowDrawable
        {
            get
            {
                return _backArrowDrawable;
            }
            set
            {
                _backArrowDrawable = value;
                RaisePropertyChanged(() => BackArrowDrawable);
            }
        }

        #endregion Using Databinding (PROPERTY)

        #region Command Declarations

        public ICommand BackCommand
        {
            get { return _backCommand; }
        }

        #endregion Command Declarations

        #endregion Data Members

        #region Constructors

        public TermsViewModel(IMvxMessenger messenger)
            : base(messenger)
        {
            _backCommand = new MvxAsyncCommand(GoBack);
        }

        public new Task Initialize()
        {
            // The settings are taken from the container at initialization rather than passed into
            // the constructor.
            _userSettings = Mvx.Resolve<IUserSettings>();
            return base.Initialize();
        }
        #endregion Constructor

        #region Command Action

        public async Task GoBack()
        {
            await NavigationService.Close(this);
        }

        #endregion Command Action

        #region Getters/Setters

        public string BackText { get { return LanguageResolver.Back; } }

        /// <summary>
        /// TermsOfUseText and TermsAndConditionsText both return the same resolver string.
        /// </summary>
        public string TermsOfUseText { get { return LanguageResolver.TermsAndConditionsText; } }

        /// <summary>
        /// ToUpperInvariant makes the title's capitals the same whatever the device culture.
        /// </summary>
        public string TermsAndConditionsTitle { get { return LanguageResolver.TermsAndConditionsTitle.ToUpperInvariant(); } }

        public string TermsAndConditionsText
        {
            get
            {
                return LanguageResolver.TermsAndConditionsText;
            }
        }

        #endregion Getters/Setters 
    }
}
