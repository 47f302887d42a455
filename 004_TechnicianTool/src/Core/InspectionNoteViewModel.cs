/*
 * Holds one inspection note for binding: its text, an optional image and a check-box state, with
 * each setter raising a change notification. Selecting a note switches the Drawable resource name
 * between the checked and unchecked icon. FetchImage loads the image lazily from the data service.
 * It calls the service at most once per note, and only when the note has an Id and HasImage is
 * set.
 */
using System;
using System.Threading.Tasks;
using TalsaTix.SalesForce.Api.Client.Core.Models;
using TalsaTix.SalesForce.Api.Client.Core.Utils;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using static TalsaTix.SalesForce.Api.Client.Core.Utils.SalesForceEnums;

namespace TechnicianTool.Core
{
	public class InspectionNoteViewModel : MvxViewModel
	{
		public string Id { get; set; }
		public string SectionId { get; set; }
		public int Order { get; set; }
		public SalesForceEnums.InspectionSectionType Sectiontype{ get;set;}
		private byte[] _image;
		public byte[] ImageData
		{
			get { return _image; }
			set
			{
				_image = value;
				RaisePropertyChanged(() => ImageData);
			}
		}
		private string _imageDataUrl;
		public string ImageDataUrl
		{
			get { return _imageDataUrl; }
			set
			{
				_imageDataUrl = value;
				RaisePropertyChanged(() => ImageDataUrl);
			}
		}
		public string DetailTitle { get { return LanguageResolver.NoteDetailTitle; } }
		private string _detail;
		public string Detail
		{
			get { return _detail; }
			set
			{
				_detail = value;
				RaisePropertyChanged(() => Detail);
			}
		}
		private bool _selected;
		public bool Selected
		{
			get { return _selected; }
			set
			{
				_selected = value;
				Drawable = _selected ? "talsatix_btn_check_on_holo_light" : "talsatix_btn_check_off_holo_light";
				RaisePropertyChanged(() => Selected);
			}
		}
		/// <summary>
		/// Starts on the unchecked icon, matching the default false of _selected.
		/// </summary>
		private string _drawable = "talsatix_btn_check_off_holo_light";
		public string Drawable
		{
			get { return _drawable; }
			set
			{
				_drawable = value;
				RaisePropertyChanged(() => Drawable);
			}
		}

		public bool IsLoading
		{
			get { return _IsLoading; }
			set
			{
				_IsLoading = value;
				RaisePropertyChanged(() => IsLoading);
			}
		}
		private bool _IsLoading;

        public bool HasImage { get; set; }
		public bool HasFetched { get; set; }

		async public Task FetchImage()
		{
			if(string.IsNullOrEmpty(this.Id))
				return;
			if(!HasImage)
				return;
			if(HasFetched)
				return;
			
			// IsLoading keeps a second call, made while the first is still awaiting, from sending
			// another request.
			if(IsLoading)
				return;
			
			IsLoading = true;
			try
			{
				var detail = await Mvx.Resolve<IDataService>().GetInspectionSectionNoteImageById(this.Id);
				// A null or one-byte result leaves the image unset. HasFetched is still set below,
				// so the request is not repeated for this note.
				if (detail != null && detail.Length > 1) 
				{
					this._image = detail;
					detail = null;
					RaisePropertyChanged (()=>this.ImageData);
				}
				HasFetched = true;
			}
			finally
			{
				IsLoading = false;
			}
		}
	}
}
