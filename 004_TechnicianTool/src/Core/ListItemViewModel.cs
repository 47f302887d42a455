/*
 * Minimal bindable list row holding a display text and an identifier, each raising a
 * property-changed notification when assigned.
 */
using MvvmCross.Core.ViewModels;

namespace TechnicianTool.Core
{
    public class ListItemViewModel : MvxViewModel
    {
        private string _item;

        public string Item
        {
            get { return _item; }
            set { _item = value; RaisePropertyChanged(() => Item); }
        }

        private string _id;

        public string Id
        {
            get { return _id; }
            set { _id = value; RaisePropertyChanged(() => Id); }
        }
    }
}
