/*
 * Holds one organisation row for binding: its id, its parent id and its name, plus a selected flag
 * that also picks one of two checkbox drawable names.
 */
namespace TechnicianTool.Core.ViewModels
{
    public class OrganisationViewModel : BaseViewModel
    {
        private long _id;
        private long _parentId;
        private string _name;
        private bool _selected;
        private string _drawable;

        /// <summary>
        /// Compared with the stored organisation's Id when the selection changes.
        /// </summary>
        public long OrgId
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
                RaisePropertyChanged(() => OrgId);
            }
        }

        public long ParentId
        {
            get
            {
                return _parentId;
            }

            set
            {
                _parentId = value;
                RaisePropertyChanged(() => ParentId);
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        public bool Selected
        {
            get
            {
                return _selected;
            }

            set
            {
                _selected = value;
                // Drawable is set before Selected is raised, so a listener on Selected already
                // sees the matching image name; true picks the on drawable and false the off one.
                Drawable = _selected ? "talsatix_btn_check_on_holo_light" : "talsatix_btn_check_off_holo_light";
                    RaisePropertyChanged(() => Selected);
            }
        }

        public string Drawable
        {
            get
            {
                return _drawable;
            }

            set
            {
                _drawable = value;
                RaisePropertyChanged(() => Drawable);
            }
        }
    }
}
