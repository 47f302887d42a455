/*
 * Drives a login choice screen that offers two user types and a terms link. Initialize resolves
 * the user settings and shows the widgets. Each login command then writes its user type name into
 * those settings and closes the screen, and the terms command opens TermsViewModel.
 */
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Navigation;
using TechnicianTool.Mobile.Api.Shared.Common.Enums;
using System.Windows.Input;
using TechnicianTool.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using TechnicianTool.Core.Messages;
using TechnicianTool.Core.Services.Contracts;

namespace TechnicianTool.Core.ViewModels
{
    public class LoginSelectionViewModel : MessengerBaseViewModel
    {
        /// <summary>
        /// All three commands are created once in the constructor, so the getters always return the
        /// same instances.
        /// </summary>
        private MvxCommand _sfLoginCommand;
        private MvxCommand _priratorLoginCommand;
        private MvxCommand _termsCommand;

        /// <summary>
        /// Null until Initialize runs, so the login commands need Initialize to have run first.
        /// </summary>
        private IUserSettings userSettings;
        private readonly IMvxNavigationService _navigationService;

        /// <summary>
        /// SetWidgetsVisiblity keeps these two flags opposite.
        /// </summary>
        private bool _isWidgetHidden;
        private bool _isWidgetVisible;
        /// <summary>
        /// Name of the back arrow drawable; a change raises a notification so the view can swap the
        /// image.
        /// </summary>
        private string _backArrowDrawable = "ic_arrow_back";

        public LoginSelectionViewModel(IMvxMessenger messenger)
            : base(messenger)
        {
            _sfLoginCommand = new MvxCommand(NavigateToSalesforceLogin);
            _priratorLoginCommand = new MvxCommand(NavigateToPriraTorLogin);
            _termsCommand = new MvxCommand(ShowTerms);
        }

        public ICommand SFLoginCommand
        {
            get
            {
                return _sfLoginCommand;
            }
        }

        public ICommand PriratorLoginCommand
        {
            get
            {
                return _priratorLoginCommand;
            }
        }

        public ICommand TermsCommand
        {
            get
            {
                return _termsCommand;
            }
        }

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

        public bool IsWidgetHidden
        {
            get
            {
                return _isWidgetHidden;
            }
            set
            {
                _isWidgetHidden = value;
                RaisePropertyChanged(() => IsWidgetHidden);
            }
        }

        public bool IsWidgetVisible
        {
            get
            {
                return _isWidgetVisible;
            }
            set
            {
                _isWidgetVisible = value;
                RaisePropertyChanged(() => IsWidgetVisible);
            }
        }

        public string AppName
        {
            get
            {
                return LanguageResolver.AppName.ToUpperInvariant();
            }
        }

        public string InstructionText
        {
            get
            {
                return LanguageResolver.LoginSelectionInstruction;
            }
        }

        public string SalesforceUserText
        {
            get
            {
                return LanguageResolver.SalesForceLoginUser;
            }
        }

        public string PriratorUserText
        {
            get
            {
                return LanguageResolver.GallaRoManagerLoginUser;
            }
        }

        public string LoginTerms
        {
            get
            {
                return LanguageResolver.TermsAndConditionsTitle.ToUpperInvariant();
            }
        }

        /// <summary>
        /// The settings are resolved here rather than in the constructor, and the widgets are shown
        /// on every initialize.
        /// </summary>
        public override async System.Threading.Tasks.Task Initialize()
        {
            userSettings = Mvx.Resolve<IUserSettings>();
            SetWidgetsVisiblity(true);
        }

        public void NavigateToSalesforceLogin()
        {
            // Stores the enum member's name as text; Close is not awaited, so the method returns
            // before the screen has closed.
            userSettings.UserType = UserType.SalesForce.ToString();
            NavigationService.Close(this);
        }

        private void NavigateToPriraTorLogin()
        {
            // Same flow as the other login command, with the Prirator user type.
            userSettings.UserType = UserType.Prirator.ToString();
            NavigationService.Close(this);
        }

        public void ShowTerms()
        {
            // Navigates forward without awaiting and does not close this screen.
            NavigationService.Navigate<TermsViewModel>();
        }

        /// <summary>
        /// True shows the widgets and false hides them; both properties are raised so a view can
        /// bind to either one.
        /// </summary>
        public void SetWidgetsVisiblity(bool visible)
        {
            IsWidgetVisible = visible;
            IsWidgetHidden = !visible;
        }
    }
}
