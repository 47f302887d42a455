/*
 * Holds one site row for binding: its ids, its name, a breadcrumb path, an all-option flag and a
 * selected flag that picks one of two checkbox drawable names. It implements ISelection, so the
 * site list can hand it out through that interface. ToString returns the name.
 */
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;

namespace TechnicianTool.Core.ViewModels
{
    public class SiteViewModel : MessengerBaseViewModel, ISelection
    {
        private string _siteHierarchy;
        private long _id;
        private long _orgId;
        private string _name;
        private bool _selected;
        private string _drawable;
        private bool _allOption;

        public SiteViewModel(IMvxMessenger messenger)
            : base(messenger)
        {

        }

        /// <summary>
        /// SitesViewModel's filter searches this together with Name.
        /// </summary>
        public string BreadCrumb
        {
            get
            {
                return _siteHierarchy;
            }

            set
            {
                _siteHierarchy = value;
                RaisePropertyChanged(() => BreadCrumb);
            }
        }

        /// <summary>
        /// SitesViewModel matches the stored site's string id against this after long.Parse.
        /// </summary>
        public long SiteId
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
                RaisePropertyChanged(() => SiteId);
            }
        }

        public long OrgId
        {
            get
            {
                return _orgId;
            }
            set
            {
                _orgId = value;
                RaisePropertyChanged(() => OrgId);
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
                // Drawable is set before Selected is raised, so listeners on Selected see the
                // matching image; true gives the on name and false the off name.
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

        public bool AllOption
        {
            get
            {
                return _allOption;
            }

            set
            {
                _allOption = value;
                RaisePropertyChanged(() => AllOption);
            }
        }

        /// <summary>
        /// Computed from BreadCrumb and not raised when BreadCrumb changes, so a view sees the new
        /// value only when it reads again.
        /// </summary>
        public bool HasBreadCrumb
        {
            get
            {
                return !string.IsNullOrEmpty(this.BreadCrumb);
            }
        }

        public void GetSiteName()
        {
        }

        /// <summary>
        /// Returns null when Name has not been set.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }
    }
}
