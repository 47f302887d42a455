/*
 * Drives the notes screen for the inspection section that the data service marks as current.
 * FetchNotes finds that section and loads its notes once. AddNote and RemoveNote keep the backing
 * list, the MAX_NOTES limit and the Next button state in step. The Next command checks that every
 * note has text, copies the notes into the inspection's note list, then saves the section and its
 * notes on a background task before closing. AllList hands out a fresh copy on each read, so edits
 * go through _allList and are announced by raising AllList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AutoMapper;
using TalsaTix.SalesForce.Api.Client.Core.Models;
using TalsaTix.SalesForce.Api.Client.Core.Utils;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform;
using System.Collections.ObjectModel;
using MvvmCross.Platform.UI;
using System.Runtime.CompilerServices;

namespace TechnicianTool.Core
{
	public class InspectionNotesViewModel : MessengerBaseViewModel
	{
		private ModelInspectionSection _section;
		private IDataService _dataService;
		private readonly IMapper _mapper;
		/// <summary>
		/// Once the list holds this many notes, IsEnabled turns false, which stops further notes
		/// from being added.
		/// </summary>
		private static int MAX_NOTES = 500;
		public InspectionNotesViewModel(IMvxMessenger messenger, IMapper mapper)
			: base(messenger)
		{
			_dataService = Mvx.Resolve<IDataService>();
            _mapper = mapper;
		}

		private ObservableCollection<InspectionNoteViewModel > _allList = new ObservableCollection<InspectionNoteViewModel>();

        public void ClearAllList()
        {
            this.AllList = new ObservableCollection<InspectionNoteViewModel>(new List<InspectionNoteViewModel>());
        }

        /// <summary>
        /// Each get builds a new collection, so a bound view receives a new instance on every
        /// refresh, and edits to the returned copy never reach _allList.
        /// </summary>
        public ObservableCollection<InspectionNoteViewModel> AllList {
            get {
				return new ObservableCollection<InspectionNoteViewModel>(this._allList);
            }
			set {
				_allList = value;
			}
		}
		public string BackButtonLabel {
            get{ return LanguageResolver.Back.ToUpperInvariant(); }   
        }
        public string NextButtonLabel {
            get{ return LanguageResolver.Next.ToUpperInvariant(); }   
        }
        public string NotesTitle
        {
            get
            {
                return Mvx.Resolve<IDataService>().InspectionType == SalesForceEnums.InspectionType.PostInspection ? 
                    LanguageResolver.AssetInspectionPost.ToUpperInvariant() : LanguageResolver.AssetInspectionPre.ToUpperInvariant();
            }
        }
		public string NoteInfo
        {
            get
            {
                if (_section == null)
                    return string.Empty;
                // Placeholder {0} receives the section type and {1} receives the inspection phase
                // text.
                return String.Format(LanguageResolver.NoteInfo, _section.SectionType, Mvx.Resolve<IDataService>().InspectionType == SalesForceEnums.InspectionType.PreInspection ? "pre-inspection" : "post inspection");
            }
        }

		async public Task FetchNotes()
		{
			// The section is looked up again on every call, before the HasFetched check, so
			// NoteInfo follows the current section even when its notes are already loaded.
			_section = _dataService.Inspection.Sections.FirstOrDefault(s => s.SectionType == _dataService.CurrentSectionType);
			RaisePropertyChanged(()=>this.NoteInfo);
			if(HasFetched)
				return;
			// A section without an Id has not been saved, so there are no server notes to load.
			// Only the add button is set, from whether the inspection is saved.
			if(_section.Id == null) {
				this.IsEnabled = !_dataService.IsSaved;
				return;
			}
			IsLoading = true;
			try
			{
			var items = await _dataService.GetInspectionSectionNotes(_section.Id);
			{
				_allList = new ObservableCollection<InspectionNoteViewModel>(items);
                // Next needs at least one note and an unsaved inspection. Adding stays open below
                // MAX_NOTES, so 499 notes still allow one more.
                this.NextEnabled = _allList.Count > 0 && !_dataService.IsSaved;
                this.IsEnabled = !_dataService.IsSaved && _allList.Count < MAX_NOTES;
				RaisePropertyChanged(()=>AllList);
			}
			HasFetched = true;
			}
			finally
			{
				IsLoading = false;
			}
		}

		public bool IsEnabled
		{
			get { return _isEnabled; }
			set
			{
				_isEnabled = value;
				RaisePropertyChanged(() => IsEnabled);
			}
		}
		private bool _isEnabled;

		public bool NextEnabled
		{
			get { return _nextEnabled; }
			set
			{
				_nextEnabled = value;
                // The colour is set together with the flag, so the bound colour always follows it.
                this.NextColor = value ? Colors.TalsatixGreen : Colors.TalsaTixGreenDisabled;
				RaisePropertyChanged(() => NextEnabled);
			}
		}
		private bool _nextEnabled;

		public MvxColor NextColor
		{
			get { return _nextColor; }
			set
			{
				_nextColor = value;
				RaisePropertyChanged(() => NextColor);
			}
		}
		private MvxColor _nextColor = Colors.TalsaTixGreenDisabled;
		public void RemoveNote(InspectionNoteViewModel noteToRemove)
		{
			IsLoading = true;
			// Runs on a background task. A note with an Id is deleted on the server first, and if
			// that delete returns false the note stays in the list. A note without an Id was never
			// saved and is simply dropped.
			Task.Run(async () => {
				try
				{
					if(!string.IsNullOrEmpty(noteToRemove.Id)) {
						if(!await _dataService.DeleteInspectionSectionNote(noteToRemove.Id))
							return;
					}
					_allList.Remove(noteToRemove);
					RaisePropertyChanged(() => AllList);
					// Emptying a completed section sets it back to None and saves it, so the
					// back-end never holds a Completed section with no notes.
					if (AllList.Count == 0)
					{
						if (_section.SectionStatus == SalesForceEnums.InspectionSectionStatus.Failed)
						{
							_section.SectionStatus = SalesForceEnums.InspectionSectionStatus.None;
                            await _dataService.SaveInspectionSection(_section);
						}
						// With no notes left, Next is turned off, which DoNext treats as a plain
						// close without saving.
						NextEnabled = false;
					}
					this.IsEnabled = _allList.Count < MAX_NOTES;
				}
				finally
				{
					IsLoading = false;
				}
			});
		}
		public bool VerifyNotes()
		{
			// Reads through AllList, so the check runs on a copy. The first note with an empty
			// Detail blocks the action and shows the alert.
			var noDetailNote = AllList.Where(n => string.IsNullOrEmpty(n.Detail)).FirstOrDefault();

			if (noDetailNote == null)
				return true;
			Mvx.Resolve<IUserInteraction>().Alert(
				LanguageResolver.NoteRemove,
				null,
				LanguageResolver.NoteEmptyCannotContinue,
				"OK");
			
			return false;
		}
		public void DoAddImage(InspectionNoteViewModel note)
		{
            AddNote(note);
		}

		async private Task DoSelectItem(InspectionNoteViewModel note)
		{
			note.Selected = true;
		}

		async private Task DoNext()
		{
			if (!VerifyNotes())
				return;
			// NextEnabled false means there is nothing to save, so the view only closes.
			if (!NextEnabled)
			{
				Close(this);
				return;
			}
			if (AllList == null || AllList.Count == 0)
			{
				_section.SectionStatus = SalesForceEnums.InspectionSectionStatus.None;
				await NavigationService.Close(this);
			}
			else
			{
				// Any notes mark the section Failed. The mapped notes replace every note of this
				// section type in the inspection, so repeated passes do not leave duplicates.
				_section.SectionStatus = SalesForceEnums.InspectionSectionStatus.Failed;
				var items = _mapper.Map<IList<InspectionNoteViewModel>,List<ModelInspectionSectionNote>>(this._allList.ToList());
				_dataService.Inspection.Notes.RemoveAll(n => n.SectionType == _section.SectionType);
				_dataService.Inspection.Notes.AddRange(items);
                Task.Run(async () =>
                {
                	IsLoading = true;
					try
					{
					// The notes are saved only when the section save returns an Id, since they are
					// attached to that section.
					_section.Id = await _dataService.SaveInspectionSection(_section);
					if(!string.IsNullOrEmpty(_section.Id))
						await _dataService.SaveInspectionNotes(_section);

					IsLoading = false;
				    await NavigationService.Close(this);
					}
					finally
					{
						IsLoading = false;
					}
                });  
			}
		}
		 
		async private Task DoCancel()
		{
			await NavigationService.Close(this);
		}

		async private Task DoAddNote()
		{
			if (!VerifyNotes())
				return;

			InspectionNoteViewModel newNote = new InspectionNoteViewModel();
			AddNote(newNote);
		}

        private void AddNote(InspectionNoteViewModel note)
        {
            note.SectionId = _section.Id;
            note.Sectiontype = _section.SectionType;
			// Order is one above the highest existing Order, not the count. With orders 0, 1 and
			// 4, the new note gets 5; an empty list starts at 0.
			note.Order = _allList.Count == 0 ? 0 : _allList.Select(o=>o.Order).Max() + 1;
            _allList.Add(note);
            IsEnabled = _allList.Count <  MAX_NOTES;
            // Any added note enables Next, even one without text; VerifyNotes catches that case
            // when Next is pressed.
            NextEnabled = true;
            RaisePropertyChanged(() => AllList);
		}

		private IMvxAsyncCommand<InspectionNoteViewModel> _noteSelectedCommand;
		public ICommand NoteSelectedCommand
		{
			get
			{
				// Each command is built on first read and reused afterwards.
				_noteSelectedCommand = _noteSelectedCommand ?? new MvxAsyncCommand<InspectionNoteViewModel>(DoSelectItem);
				return _noteSelectedCommand;
			}
		}

		private IMvxAsyncCommand _nextCommand;
		public ICommand NextCommand
		{
			get
			{
				_nextCommand = _nextCommand ?? new MvxAsyncCommand(DoNext);
				return _nextCommand;
			}
		}

		private IMvxAsyncCommand _cancelCommand;
		public ICommand CancelCommand
		{
			get
			{
				_cancelCommand = _cancelCommand ?? new MvxAsyncCommand(DoCancel);
				return _cancelCommand;
			}
		}
        
		private IMvxAsyncCommand _addNoteCommand;
		public ICommand AddNoteCommand
		{
			get
			{
				_addNoteCommand = _addNoteCommand ?? new MvxAsyncCommand(DoAddNote);
				return _addNoteCommand;
			}
		}
	}
}
