/*
 * Collects notes that explain why a work order is incomplete, then saves them and moves on to the
 * customer signature. Initialize pre-fills the notes from the completion status returned by the
 * data service. The Notes setter keeps Next's enabled state, color and alpha in step with whether
 * any text is present. Next copies the notes onto the data service's WorkOrderCompletionStatus and
 * saves it; Back just closes the view.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

using TalsaTix.SalesForce.Api.Client.Core.Models;

using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Platform.UI;


namespace TechnicianTool.Core
{
    public class IncompleteWorkOrderViewModel : MessengerBaseViewModel
    {
        #region Local Vars
        private IDataService _dataService;
        #endregion

        #region Observable Member Vars
        private string _notesLabel;
        private string _notes;

        private string _backLabel;
        private string _nextLabel;

        /// <summary>
        /// These start values match a disabled Next, which holds until Notes is set to non-empty
        /// text.
        /// </summary>
        private MvxColor _nextColor = Colors.TalsaTixGreenDisabled;
        private float _nextButtonAlpha = 0.5f;
        private bool _isNextEnabled;
        #endregion

        #region Command Member Vars
        private IMvxAsyncCommand _backCommand;
        private IMvxAsyncCommand _nextCommand;
        #endregion

        #region Ctor
        public IncompleteWorkOrderViewModel(MvvmCross.Plugins.Messenger.IMvxMessenger messenger) : base(messenger)
        {
            _dataService = Mvx.Resolve<IDataService>();
        }
        #endregion

        #region Overridden Methods
        /// <summary>
        /// A null status or an empty description leaves Notes untouched, so Next keeps its disabled
        /// look.
        /// </summary>
        public override async Task Initialize()
        {
            ModelWorkOrderCompletionStatus status = await _dataService.GetWorkOrderCompletionStatus();
            if (status != null)
            {
                if (!string.IsNullOrEmpty(status.Description))
                {
                    Notes = status.Description;
                }
            }
        }
        #endregion

        #region Observable Properties
        public string Heading => LanguageResolver.IncompleteWorkOrder.ToUpperInvariant();
        public string PleaseDiscloseLabel => LanguageResolver.PleaseDisclose;
        public string NotesLabel => LanguageResolver.Notes;
        public string Notes
        {
            get { return _notes; }
            set
            {
                _notes = value;
                // Only null or empty text counts as missing, so a single space enables Next with
                // full alpha and green color.
                IsNextEnabled = !string.IsNullOrEmpty(value);
                NextColor = IsNextEnabled ? Colors.TalsatixGreen : Colors.TalsaTixGreenDisabled;
                NextButtonAlpha = IsNextEnabled ? 1.0f : 0.5f;
                RaisePropertyChanged(() => Notes);
            }
        }


        public string BackLabel => LanguageResolver.Back.ToUpperInvariant();
        public string NextLabel => LanguageResolver.Next.ToUpperInvariant();


        public MvxColor NextColor
        {
            get { return _nextColor; }
            set
            {
                _nextColor = value;
                RaisePropertyChanged(() => NextColor);
            }
        }
        public float NextButtonAlpha
        {
            get { return _nextButtonAlpha; }
            set
            {
                _nextButtonAlpha = value;
                RaisePropertyChanged(() => NextButtonAlpha);
            }
        }
        public bool IsNextEnabled
        {
            get { return _isNextEnabled; }
            set
            {
                _isNextEnabled = value;
                RaisePropertyChanged(() => IsNextEnabled);
            }
        }
        #endregion

        #region Command Properties
        public ICommand BackCommand
        {
            get
            {
                _backCommand = _backCommand ?? new MvxAsyncCommand(DoBack);
                return _backCommand;
            }
        }
        public ICommand NextCommand
        {
            get
            {
                _nextCommand = _nextCommand ?? new MvxAsyncCommand(DoNext);
                return _nextCommand;
            }
        }

        #endregion

        #region Command Methods
        /// <summary>
        /// IsLoading is cleared whether or not the save succeeded. A failed save leaves the user on
        /// this page with the notes intact.
        /// </summary>
        private async Task DoNext()
        {
            IsLoading = true;
            // The notes are written onto the data service's status object before saving, so
            // SaveWorkOrderStatus persists whatever that object holds.
            _dataService.WorkOrderCompletionStatus.Description = Notes;
            bool saved = await _dataService.SaveWorkOrderStatus();
            IsLoading = false;
            if (saved)
            {
                await NavigationService.Navigate<CustomerSignatureViewModel>();
            }
        }

        /// <summary>
        /// Closes this view without saving, so edited notes are not written to the data service.
        /// </summary>
        private async Task DoBack()
        {
            await NavigationService.Close(this);
        }
        #endregion
    }
}
