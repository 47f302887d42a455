/*
 * Holds one navigation menu entry: its section, its selection state, a count string and a menu
 * position, with change notification on the bound values.
 */
using MvvmCross.Core.Navigation;  

namespace TechnicianTool.Core
{
	public class MenuViewModel : MenuBaseViewModel
	{
		private Section _section;
		public System.Type ViewModelType;
		/// <summary>
		/// Starts at -1; unlike the other settable values, changes are not announced.
		/// </summary>
		private int _menuIndex = -1;
		private bool _isSelected;
		private string _count;

		public MenuViewModel()
		{ }

		public Section Section
		{
			get => _section;

			set
			{
				_section = value;
				// The section's integer value is copied into Id on each assignment.
				Id = (int)_section;
				RaisePropertyChanged(() => Section);
			}
		}

        public bool IsOnMainMenu
        {
            get;
            set;
        }

        public int MenuIndex
		{
			get { return _menuIndex; }
			set { _menuIndex = value; }
		}

		public string SectionName
		{
			get { return _section.ToString(); }
		}

		public bool IsSelected
		{ 
			get { return _isSelected; }
			set
			{
				_isSelected = value;
				RaisePropertyChanged(() => IsSelected);
            }
		}

		public string Count
		{
			get
			{
				return _count; 
			}
			set
			{
				_count = value;
				RaisePropertyChanged(() => Count);
			}
		}
	}
}
