// Stand-in for MvvmCross 5's Android presentation attributes (MvvmCross.Droid.Views.Attributes): how the presenter shows a view.
using System;

namespace MvvmCross.Droid.Views.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public abstract class MvxBasePresentationAttribute : Attribute
    {
        /// <summary>
        /// The view the attribute is on (set by the presenter).
        /// </summary>
        public Type ViewType { get; set; }
    }

    /// <summary>
    /// The view is an activity, started with an Intent.
    /// </summary>
    public class MvxActivityPresentationAttribute : MvxBasePresentationAttribute
    {
    }

    /// <summary>
    /// The view is a fragment placed in the container fragmentContentId of the activity that shows
    /// activityHostViewModelType (the current activity when null).
    /// </summary>
    public class MvxFragmentPresentationAttribute : MvxBasePresentationAttribute
    {
        public MvxFragmentPresentationAttribute(Type activityHostViewModelType = null, int fragmentContentId = Android.Resource.Id.Content, bool addToBackStack = false)
        {
            ActivityHostViewModelType = activityHostViewModelType;
            FragmentContentId = fragmentContentId;
            AddToBackStack = addToBackStack;
        }

        public Type ActivityHostViewModelType { get; set; }

        public int FragmentContentId { get; set; }

        public bool AddToBackStack { get; set; }
    }

    /// <summary>
    /// The view is a dialog fragment shown over the current activity.
    /// </summary>
    public class MvxDialogFragmentPresentationAttribute : MvxFragmentPresentationAttribute
    {
        public MvxDialogFragmentPresentationAttribute(bool cancelable = true)
        {
            Cancelable = cancelable;
        }

        public bool Cancelable { get; set; }
    }
}
