// Stand-in for the ConstraintLayout support library (Android.Support.Constraints): a layout whose children keep the
// size their own layout parameters give; the constraints between them are not read.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Support.Constraints
{
    [Register("android/support/constraint/ConstraintLayout")]
    public class ConstraintLayout : ViewGroup
    {
        public ConstraintLayout(Context context) : base(context) { }
        public ConstraintLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}
