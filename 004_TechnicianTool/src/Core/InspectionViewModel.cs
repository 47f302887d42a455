/*
 * Drives the asset inspection screen, where a technician marks four areas (interior, exterior,
 * dashboard lights and other) as ticked or crossed. GetSections loads the sections through the
 * shared IDataService and copies each section's status into paired bool flags and colours that the
 * view binds to. Tick commands set a section to Passed at once and save it in the background.
 * Cross commands hand over to the notes screen through the data service's CurrentSectionType.
 * CheckNextEnable gates Next, which either asks about work order completion for an unsaved post
 * inspection or goes on to the signature screen, while IsLoading makes the tick and cross commands
 * do nothing.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TalsaTix.SalesForce.Api.Client.Core.Utils;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Platform.UI;
using MvvmCross.Plugins.Messenger;

namespace TechnicianTool.Core
{
    /// <summary>
    /// Each area has a tick flag, a cross flag and one colour for each. The commands and
    /// GetSections keep them paired, so a ticked area shows green and grey, and a crossed area
    /// shows grey and red.
    /// </summary>
    public class InspectionViewModel : MessengerBaseViewModel
    {
        #region Properties

        /// <summary>
        /// Resolved once in the constructor. AssetInspection, DoNext and GetSections resolve
        /// IDataService again instead of using this field.
        /// </summary>
        IDataService _dataService;
        bool _isEnabled;
        bool _isNextEnabled;
        /// <summary>
        /// Cross flags become true only in GetSections, from a section whose status is Failed. No
        /// command in this class sets them true.
        /// </summary>
        bool _isCrossedInterior;
        bool _isCrossedExterior;
        bool _isCrossedDashboard;
        bool _isCrossedOther;
        /// <summary>
        /// Tick flags become true either from a Passed status in GetSections or from a tick
        /// command.
        /// </summary>
        bool _isCheckedInterior;
        bool _isCheckedExterior;
        bool _isCheckedDashboard;
        bool _isCheckedOther;
        /// <summary>
        /// Every area starts with both colours grey, matching the all-false flags before
        /// GetSections runs.
        /// </summary>
        MvxColor _interiorTickedColor = Colors.Grey;
        MvxColor _interiorCrossColor = Colors.Grey;
        MvxColor _exteriorTickedColor = Colors.Grey;
        MvxColor _exteriorCrossColor = Colors.Grey;
        MvxColor _dashboardTickedColor = Colors.Grey;
        MvxColor _dashboardCrossColor = Colors.Grey;
        MvxColor _otherTickedColor = Colors.Grey;
        MvxColor _otherCrossColor = Colors.Grey;
        /// <summary>
        /// Next starts in the disabled colour and changes only through CheckNextEnable.
        /// </summary>
        MvxColor _nextColor = Colors.TalsaTixGreenDisabled;

        public bool IsInspection { get; set; }

        /// <summary>
        /// The heading depends on the data service's inspection type at the moment it is read.
        /// </summary>
        public string AssetInspection
        {
            get
            {
                // PostInspection selects the post text and any other type selects the pre text.
                // Both are upper-cased with the invariant culture, so the result does not depend
                // on the device's culture.
                return Mvx.Resolve<IDataService>().InspectionType == SalesForceEnums.InspectionType.PostInspection
                    ? LanguageResolver.AssetInspectionPost.ToUpperInvariant() : LanguageResolver.AssetInspectionPre.ToUpperInvariant();
            }
        }

        public string InteriorLabel { get { return LanguageResolver.Interior; } }

        public string ExteriorLabel { get { return LanguageResolver.Exterior; } }

        public string DashboardLabel { get { return LanguageResolver.DashboardLights; } }

        public string OtherLabel { get { return LanguageResolver.Other; } }

        public string NextButtonLabel { get { return LanguageResolver.Next.ToUpperInvariant(); } }

        public string BackButtonLabel { get { return LanguageResolver.Back.ToUpperInvariant(); } }

        public string InspectInstructionLabel { get { return LanguageResolver.InspectInstruction; } }

        /// <summary>
        /// Every setter in this region raises PropertyChanged on each assignment, even when the
        /// value is unchanged. Bindings therefore refresh whenever GetSections or a command writes
        /// them.
        /// </summary>
        public bool IsEnabled
        {
            // Stays false until GetSections gets a successful load. A failed load leaves it as it
            // was.
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                RaisePropertyChanged(() => IsEnabled);
            }
        }

        /// <summary>
        /// Recomputed through CheckNextEnable after every status change, so it and NextColor move
        /// together.
        /// </summary>
        public bool IsNextEnabled
        {
            get { return _isNextEnabled; }
            set
            {
                _isNextEnabled = value;
                RaisePropertyChanged(() => IsNextEnabled);
            }
        }

        public bool IsCrossedInterior
        {
            get { return _isCrossedInterior; }
            set
            {
                _isCrossedInterior = value;
                RaisePropertyChanged(() => IsCrossedInterior);
            }
        }

        public bool IsCrossedExterior
        {
            get { return _isCrossedExterior; }
            set
            {
                _isCrossedExterior = value;
                RaisePropertyChanged(() => IsCrossedExterior);
            }
        }

        public bool IsCrossedDashboard
        {
            get { return _isCrossedDashboard; }
            set
            {
                _isCrossedDashboard = value;
                RaisePropertyChanged(() => IsCrossedDashboard);
            }
        }

        public bool IsCrossedOther
        {
            get { return _isCrossedOther; }
            set
            {
                _isCrossedOther = value;
                RaisePropertyChanged(() => IsCrossedOther);
            }
        }

        public bool IsCheckedInterior
        {
            get { return _isCheckedInterior; }
            set
            {
                _isCheckedInterior = value;
                RaisePropertyChanged(() => IsCheckedInterior);
            }
        }

        public bool IsCheckedExterior
        {
            get { return _isCheckedExterior; }
            set
            {
                _isCheckedExterior = value;
                RaisePropertyChanged(() => IsCheckedExterior);
            }
        }

        public bool IsCheckedDashboard
        {
            get { return _isCheckedDashboard; }
            set
            {
                _isCheckedDashboard = value;
                RaisePropertyChanged(() => IsCheckedDashboard);
            }
        }

        public bool IsCheckedOther
        {
            get { return _isCheckedOther; }
            set
            {
                _isCheckedOther = value;
                RaisePropertyChanged(() => IsCheckedOther);
            }
        }

        /// <summary>
        /// Tick colours switch between TalsatixGreen and Grey. Cross colours switch between Red and
        /// Grey, and only GetSections sets Red.
        /// </summary>
        public MvxColor InteriorTickedColor
        {
            get { return _interiorTickedColor; }
            set
            {
                _interiorTickedColor = value;
                RaisePropertyChanged(() => InteriorTickedColor);
            }
        }

        public MvxColor InteriorCrossColor
        {
            get { return _interiorCrossColor; }
            set
            {
                _interiorCrossColor = value;
                RaisePropertyChanged(() => InteriorCrossColor);
            }
        }

        public MvxColor ExteriorTickedColor
        {
            get { return _exteriorTickedColor; }
            set
            {
                _exteriorTickedColor = value;
                RaisePropertyChanged(() => ExteriorTickedColor);
            }
        }

        public MvxColor ExteriorCrossColor
        {
            get { return _exteriorCrossColor; }
            set
            {
                _exteriorCrossColor = value;
                RaisePropertyChanged(() => ExteriorCrossColor);
            }
        }

        public MvxColor DashboardTickedColor
        {
            get { return _dashboardTickedColor; }
            set
            {
                _dashboardTickedColor = value;
                RaisePropertyChanged(() => DashboardTickedColor);
            }
        }

        public MvxColor DashboardCrossColor
        {
            get { return _dashboardCrossColor; }
            set
            {
                _dashboardCrossColor = value;
                RaisePropertyChanged(() => DashboardCrossColor);
            }
        }

        public MvxColor OtherTickedColor
        {
            get { return _otherTickedColor; }
            set
            {
                _otherTickedColor = value;
                RaisePropertyChanged(() => OtherTickedColor);
            }
        }

        public MvxColor OtherCrossColor
        {
            get { return _otherCrossColor; }
            set
            {
                _otherCrossColor = value;
                RaisePropertyChanged(() => OtherCrossColor);
            }
        }

        public MvxColor NextColor
        {
            get { return _nextColor; }
            set
            {
                // The comparison only guards the field write. The notification below is raised on
                // every set either way.
                if (_nextColor != value)
                {
                    _nextColor = value;
                }

                RaisePropertyChanged(() => NextColor);
            }
        }

        /// <summary>
        /// Each command is built on first read and cached, so later reads return the same instance.
        /// </summary>
        IMvxAsyncCommand _nextCommand;
        public ICommand NextCommand
        {
            // The null-coalescing assignment means DoNext is wrapped only once, however often the
            // binding reads the property.
            get { return _nextCommand = _nextCommand ?? new MvxAsyncCommand(DoNext); }
        }

        IMvxAsyncCommand _backCommand;
        public ICommand BackCommand
        {
            get { return _backCommand = _backCommand ?? new MvxAsyncCommand(DoBack); }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The messenger goes to the base class. The data service used by all the commands is taken
        /// from the container here.
        /// </summary>
        public InspectionViewModel(IMvxMessenger messenger) : base(messenger)
        {
            _dataService = Mvx.Resolve<IDataService>();
        }

        #endregion

        #region Commands

        /// <summary>
        /// The four tick commands map to DoCheck methods and the four cross commands map to DoCross
        /// methods, one pair per area.
        /// </summary>
        IMvxAsyncCommand _interiorCheckCommand;
        public ICommand InteriorCheckCommand
        {
            get { return _interiorCheckCommand = _interiorCheckCommand ?? new MvxAsyncCommand(DoCheckInterior); }
        }

        IMvxAsyncCommand _exteriorCheckCommand;
        public ICommand ExteriorCheckCommand
        {
            get { return _exteriorCheckCommand = _exteriorCheckCommand ?? new MvxAsyncCommand(DoCheckExterior); }
        }

        IMvxAsyncCommand _dashboardCheckCommand;
        public ICommand DashboardCheckCommand
        {
            get { return _dashboardCheckCommand = _dashboardCheckCommand ?? new MvxAsyncCommand(DoCheckDashboard); }
        }

        IMvxAsyncCommand _otherCheckCommand;
        public ICommand OtherCheckCommand
        {
            get { return _otherCheckCommand = _otherCheckCommand ?? new MvxAsyncCommand(DoCheckOther); }
        }

        IMvxAsyncCommand _interiorCrossCommand;
        public ICommand InteriorCrossCommand
        {
            get { return _interiorCrossCommand = _interiorCrossCommand ?? new MvxAsyncCommand(DoCrossInterior); }
        }

        IMvxAsyncCommand _exteriorCrossCommand;
        public ICommand ExteriorCrossCommand
        {
            get { return _exteriorCrossCommand = _exteriorCrossCommand ?? new MvxAsyncCommand(DoCrossExterior); }
        }

        IMvxAsyncCommand _dashboardCrossCommand;
        public ICommand DashboardCrossCommand
        {
            get { return _dashboardCrossCommand = _dashboardCrossCommand ?? new MvxAsyncCommand(DoCrossDashboard); }
        }

        IMvxAsyncCommand _otherCrossCommand;
        public ICommand OtherCrossCommand
        {
            get { return _otherCrossCommand = _otherCrossCommand ?? new MvxAsyncCommand(DoCrossOther); }
        }

        #endregion

        #region Command Methotds

        public void Init()
        {
        }

        /// <summary>
        /// Loads the inspection sections and sets every area's flags, colours and the Next state
        /// from their stored statuses. The screen becomes usable only when the load succeeds.
        /// </summary>
        public async Task GetSections()
        {
            // Set before the load, so every tick and cross command returns at once until the
            // finally block clears it, including after the early return or an exception.
            IsLoading = true;             
            try
            {                
                // Get sections
                var dataService = Mvx.Resolve<IDataService>();
                // A false result leaves all flags, colours and IsEnabled untouched. Only IsLoading
                // is reset, by the finally block.
                if (!await dataService.GetInspectionSections())
                {
                    return;
                }

                // An area with no matching section keeps its previous values. Section types other
                // than the four handled below fall through the switch and change nothing.
                foreach (var section in dataService.Inspection.Sections)
                {
                    // None leaves both flags false and both colours grey. Any other status
                    // sets at most one flag: Passed sets the tick and Failed sets the cross. A
                    // status that is neither leaves both off even though it counts as started.
                    var isCheckedOrCrossed = section.SectionStatus != SalesForceEnums.InspectionSectionStatus.None;
                    switch (section.SectionType)
                    {
                        case SalesForceEnums.InspectionSectionType.Exterior:

                            IsCheckedExterior = isCheckedOrCrossed ? section.SectionStatus == SalesForceEnums.InspectionSectionStatus.Passed : isCheckedOrCrossed;
                            IsCrossedExterior = isCheckedOrCrossed ? section.SectionStatus == SalesForceEnums.InspectionSectionStatus.Failed : isCheckedOrCrossed;

                            // Recomputed after each matched section, so only the value after the
                            // last one lasts. For example, interior Passed, exterior Failed,
                            // dashboard None and other Passed leaves Next false with the disabled
                            // colour.
                            IsNextEnabled = CheckNextEnable();

                            // The nested conditional gives TalsatixGreen only for Passed and Grey
                            // for every other status, None included.
                            ExteriorTickedColor = isCheckedOrCrossed ? (section.SectionStatus == SalesForceEnums.InspectionSectionStatus.Passed) ? Colors.TalsatixGreen : Colors.Grey : Colors.Grey;
                            // Red only for Failed, otherwise Grey, mirroring the cross flag set
                            // above.
                            ExteriorCrossColor = isCheckedOrCrossed ? (section.SectionStatus == SalesForceEnums.InspectionSectionStatus.Failed) ? Colors.Red : Colors.Grey : Colors.Grey;

                            break;

                        case SalesForceEnums.InspectionSectionType.Interior:

                            IsCheckedInterior = isCheckedOrCrossed ? section.SectionStatus == SalesForceEnums.InspectionSectionStatus.Passed : isCheckedOrCrossed;
                            IsCrossedInterior = isCheckedOrCrossed ? section.SectionStatus == SalesForceEnums.InspectionSectionStatus.Failed : isCheckedOrCrossed;

                            IsNextEnabled = CheckNextEnable();

                            InteriorTickedColor = isCheckedOrCrossed ? (section.SectionStatus == SalesForceEnums.InspectionSectionStatus.Passed) ? Colors.TalsatixGreen : Colors.Grey : Colors.Grey;
                            InteriorCrossColor = isCheckedOrCrossed ? (section.SectionStatus == SalesForceEnums.InspectionSectionStatus.Failed) ? Colors.Red : Colors.Grey : Colors.Grey;

                            break;

                        case SalesForceEnums.InspectionSectionType.Dashboard:

                            IsCheckedDashboard = isCheckedOrCrossed ? section.SectionStatus == SalesForceEnums.InspectionSectionStatus.Passed : isCheckedOrCrossed;
                            IsCrossedDashboard = isCheckedOrCrossed ? section.SectionStatus == SalesForceEnums.InspectionSectionStatus.Failed : isCheckedOrCrossed;

                            IsNextEnabled = CheckNextEnable();

                            DashboardTickedColor = isCheckedOrCrossed ? (section.SectionStatus == SalesForceEnums.InspectionSectionStatus.Passed) ? Colors.TalsatixGreen : Colors.Grey : Colors.Grey;
                            DashboardCrossColor = isCheckedOrCrossed ? (section.SectionStatus == SalesForceEnums.InspectionSectionStatus.Failed) ? Colors.Red : Colors.Grey : Colors.Grey;

                            break;

                        case SalesForceEnums.InspectionSectionType.Other:

                            IsCheckedOther = isCheckedOrCrossed ? section.SectionStatus == SalesForceEnums.InspectionSectionStatus.Passed : isCheckedOrCrossed;
                            IsCrossedOther = isCheckedOrCrossed ? section.SectionStatus == SalesForceEnums.InspectionSectionStatus.Failed : isCheckedOrCrossed;

                            IsNextEnabled = CheckNextEnable();

                            OtherTickedColor = isCheckedOrCrossed ? (section.SectionStatus == SalesForceEnums.InspectionSectionStatus.Passed) ? Colors.TalsatixGreen : Colors.Grey : Colors.Grey;
                            OtherCrossColor = isCheckedOrCrossed ? (section.SectionStatus == SalesForceEnums.InspectionSectionStatus.Failed) ? Colors.Red : Colors.Grey : Colors.Grey;

                            break;
                    }
                }

                // Reached only after the load succeeds and every section has been applied.
                IsEnabled = true;
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Closes this screen through the navigation service and leaves section statuses as they
        /// are.
        /// </summary>
        async Task DoBack()
        {
            await NavigationService.Close(this);
        }

        async Task DoNext()
        {            
            // Recomputed here rather than read from the stored flag, which also refreshes
            // NextColor before the decision.
            IsNextEnabled = CheckNextEnable();

            if (IsNextEnabled)
            {
                // Any inspection type other than PostInspection skips the prompt and goes straight
                // to the signature screen.
                if (_dataService.InspectionType == SalesForceEnums.InspectionType.PostInspection)
                {
                    if (!Mvx.Resolve<IDataService>().IsSaved)
                    {
                        // The answer arrives later in DoConfirmWorkOderCompleted. The return below
                        // means that callback, not this method, does the navigation for this case.
                        Mvx.Resolve<IUserInteraction>().Confirm(LanguageResolver.PostWorkOrderConfirm, DoConfirmWorkOderCompleted, 
                            LanguageResolver.WorkOrderCompletion.ToUpperInvariant(), LanguageResolver.Yes.ToUpperInvariant(), LanguageResolver.No.ToUpperInvariant());
                        return;
                    }
                }

                // Reached for a pre inspection, or for a post inspection the data service already
                // reports as saved.
                await NavigationService.Navigate<CustomerSignatureViewModel>();
            }
        }

        /// <summary>
        /// Ticks the interior area: marks the section Passed, updates the bound state, then saves
        /// in the background.
        /// </summary>
        async Task DoCheckInterior()
        {
            if (IsLoading)
            {
                return;
            }            

            // Takes the first interior section from the inspection that GetSections loaded.
            var section = _dataService.Inspection.Sections.FirstOrDefault(s => s.SectionType == SalesForceEnums.InspectionSectionType.Interior);

            // A Failed section cannot be ticked from here, so the tap does nothing and the cross
            // stays shown.
            var isCrossed = section.SectionStatus == SalesForceEnums.InspectionSectionStatus.Failed;
            if (isCrossed)
            {
                return;
            }

            // The status changes on the shared section object first, so the background save below
            // sends Passed.
            section.SectionStatus = SalesForceEnums.InspectionSectionStatus.Passed;

            IsCheckedInterior = true;
            IsCrossedInterior = false;

            // Called after both flags change, so Next sees the new interior state.
            IsNextEnabled = CheckNextEnable();

            InteriorTickedColor = Colors.TalsatixGreen;
            InteriorCrossColor = Colors.Grey;

            // The save runs on the thread pool and is not awaited. The command ends before the
            // save does, and its result or any exception is not seen here.
            Task.Run(async () =>
            {
                await _dataService.SaveInspectionSection(section);
            });
        }

        /// <summary>
        /// Crossing does not change the section's status here. It records which area the notes
        /// screen is for and opens it.
        /// </summary>
        async Task DoCrossInterior()
        {
            if (IsLoading)
            {
                return;
            }

            var section = _dataService.Inspection.Sections.FirstOrDefault(s => s.SectionType == SalesForceEnums.InspectionSectionType.Interior);

            // Blocked only when the data service reports IsSaved and the section is Passed. With
            // IsSaved false, a Passed section can still go to notes.
            var isChecked = section.SectionStatus == SalesForceEnums.InspectionSectionStatus.Passed;
            if (_dataService.IsSaved && isChecked)
            {
                return;
            }
            
            // Must be set before navigating, because the notes screen is opened with no parameters
            // and the area is carried only by the data service.
            _dataService.CurrentSectionType = SalesForceEnums.InspectionSectionType.Interior;
            await NavigationService.Navigate<InspectionNotesViewModel>();
        }

        /// <summary>
        /// Same flow as DoCheckInterior for the exterior section: a Failed section ignores the tap,
        /// otherwise it becomes Passed and is saved without waiting.
        /// </summary>
        async Task DoCheckExterior()
        {
            if (IsLoading)
            {
                return;
            }

            // Uses the first exterior section from the loaded inspection.
            var section = _dataService.Inspection.Sections.FirstOrDefault(s => s.SectionType == SalesForceEnums.InspectionSectionType.Exterior);


            var isCrossed = section.SectionStatus == SalesForceEnums.InspectionSectionStatus.Failed;
            if (isCrossed)
            {
                return;
            }

            section.SectionStatus = SalesForceEnums.InspectionSectionStatus.Passed;

            IsCheckedExterior = true;
            IsCrossedExterior = false;

            IsNextEnabled = CheckNextEnable();

            ExteriorTickedColor = Colors.TalsatixGreen;
            ExteriorCrossColor = Colors.Grey;

            // Fire-and-forget save, as for the interior; the bound flags and colours are already
            // updated before it runs.
            Task.Run(async () =>
            {
                await _dataService.SaveInspectionSection(section);
            });
        }

        /// <summary>
        /// Same rule as DoCrossInterior: refused only for a Passed section once the data service
        /// reports IsSaved.
        /// </summary>
        async Task DoCrossExterior()
        {
            if (IsLoading)
            {
                return;
            }

            var section = _dataService.Inspection.Sections.FirstOrDefault(s => s.SectionType == SalesForceEnums.InspectionSectionType.Exterior);                        

            var isChecked = section.SectionStatus == SalesForceEnums.InspectionSectionStatus.Passed;
            if (_dataService.IsSaved && isChecked)
            {
                return;
            }

            // Tells the notes screen to work on the exterior section.
            _dataService.CurrentSectionType = SalesForceEnums.InspectionSectionType.Exterior;
            await NavigationService.Navigate<InspectionNotesViewModel>();
        }

        /// <summary>
        /// Dashboard tick, following the same order: guard on IsLoading, refuse if Failed, set
        /// Passed, update flags, Next and colours, then save in the background.
        /// </summary>
        async Task DoCheckDashboard()
        {
            if (IsLoading)
            {
                return;
            }

            var section = _dataService.Inspection.Sections.FirstOrDefault(s => s.SectionType == SalesForceEnums.InspectionSectionType.Dashboard);
            
            // A crossed dashboard must be dealt with through its notes before it can be ticked;
            // this tap leaves it unchanged.
            var isCrossed = section.SectionStatus == SalesForceEnums.InspectionSectionStatus.Failed;
            if (isCrossed)
            {
                return;
            }
            section.SectionStatus = SalesForceEnums.InspectionSectionStatus.Passed;

            IsCheckedDashboard = true;
            IsCrossedDashboard = false;

            IsNextEnabled = CheckNextEnable();

            DashboardTickedColor = Colors.TalsatixGreen;
            DashboardCrossColor = Colors.Grey;

            // Not awaited, so a second tap can start before this save finishes.
            Task.Run(async () =>
            {
                await _dataService.SaveInspectionSection(section);
            });
        }

        /// <summary>
        /// Dashboard cross: opens the notes screen unless the section is Passed and the data
        /// service is saved.
        /// </summary>
        async Task DoCrossDashboard()
        {
            if (IsLoading)
            {
                return;
            }

            var section = _dataService.Inspection.Sections.FirstOrDefault(s => s.SectionType == SalesForceEnums.InspectionSectionType.Dashboard);

            var isChecked = section.SectionStatus == SalesForceEnums.InspectionSectionStatus.Passed;
            if(_dataService.IsSaved && isChecked)
            {
                return;
            }

            // The dashboard type is stored for the notes screen before navigation.
            _dataService.CurrentSectionType = SalesForceEnums.InspectionSectionType.Dashboard;
            await NavigationService.Navigate<InspectionNotesViewModel>();
        }

        /// <summary>
        /// Other-area tick, matching the three tick commands above.
        /// </summary>
        async Task DoCheckOther()
        {
            if (IsLoading)
            {
                return;
            }

            var section = _dataService.Inspection.Sections.FirstOrDefault(s => s.SectionType == SalesForceEnums.InspectionSectionType.Other);
            
            // Failed blocks ticking, as for the other areas.
            var isCrossed = section.SectionStatus == SalesForceEnums.InspectionSectionStatus.Failed;
            if (isCrossed)
            {
                return;
            }
            section.SectionStatus = SalesForceEnums.InspectionSectionStatus.Passed;

            IsCheckedOther = true;
            IsCrossedOther = false;

            IsNextEnabled = CheckNextEnable();

            OtherTickedColor = Colors.TalsatixGreen;
            OtherCrossColor = Colors.Grey;

            // Saved in the background like the others; the method returns without waiting.
            Task.Run(async () =>
            {
                await _dataService.SaveInspectionSection(section);
            });
        }

        /// <summary>
        /// Other-area cross, matching the other cross commands.
        /// </summary>
        async Task DoCrossOther()
        {
            if (IsLoading)
            {
                return;
            }

            var section = _dataService.Inspection.Sections.FirstOrDefault(s => s.SectionType == SalesForceEnums.InspectionSectionType.Other);

            var isChecked = section.SectionStatus == SalesForceEnums.InspectionSectionStatus.Passed;
            if (_dataService.IsSaved && isChecked)
            {
                return;
            }

            // Records the other area as the one the notes screen edits.
            _dataService.CurrentSectionType = SalesForceEnums.InspectionSectionType.Other;
            await NavigationService.Navigate<InspectionNotesViewModel>();
        }

        #endregion

        #region Methods

        /// <summary>
        /// The four areas gate Next. Each must be either checked or crossed, in any talsatix. For
        /// example, interior checked, exterior crossed, dashboard checked and other not started
        /// gives false. This method also sets NextColor as a side effect, so calling it is enough
        /// to keep the button's look in step.
        /// </summary>
        public bool CheckNextEnable()
        {
            // Each area counts if either of its flags is true. All four ticked gives true, and one
            // area with both flags false gives false whatever the rest are.
            var isEnabled = ((IsCheckedInterior || IsCrossedInterior) &&
                             (IsCheckedExterior || IsCrossedExterior) &&
                             (IsCheckedDashboard || IsCrossedDashboard) &&
                             (IsCheckedOther || IsCrossedOther));                              

            NextColor = isEnabled ? Colors.TalsatixGreen : Colors.TalsaTixGreenDisabled;

            return isEnabled;
        }

        /// <summary>
        /// Runs as the confirmation callback with the user's answer. Being async void, it catches
        /// its own exceptions so they do not escape the callback.
        /// </summary>
        private async void DoConfirmWorkOderCompleted(bool completed)
        {
            IsLoading = true;
            try
            {
            // The answer is stored before any save, so both saves below send it.
            _dataService.WorkOrderCompletionStatus.IsComplete = completed;
            // await binds before the comparison. When the service says the work order is not yet
            // completed and the answer is yes, the description is cleared and the status saved,
            // and the block below then saves once more.
            if (await _dataService.IsWorkOrderCompleted() == false && completed)
            {
                _dataService.WorkOrderCompletionStatus.Description = string.Empty;
                await _dataService.SaveWorkOrderStatus();
            }

            // On yes, the status is saved and the signature screen follows. Navigation waits for
            // the save.
            if (completed)
            {
                await _dataService.SaveWorkOrderStatus();
                await NavigationService.Navigate<CustomerSignatureViewModel>();
            }
            else
            {
                // On no, IsComplete is set to false but not saved here, and the incomplete work
                // order screen opens.
                await NavigationService.Navigate<IncompleteWorkOrderViewModel>();
            }
            }
            catch (Exception ex)
            {
                // The screen stays as it is and Next can be pressed again to answer the prompt.
                ErrorHandler.HandleError(ex);
            }
            finally
            {
            // IsLoading is cleared once navigation returns or a step fails. While it is true,
            // every check and cross command on this screen does nothing.
            IsLoading = false;
            }
        }

        #endregion
    }
}
