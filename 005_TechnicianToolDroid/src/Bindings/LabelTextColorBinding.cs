/*
 * Lets MvvmCross bind a Color onto a TextView's text color under the binding name BindTextColor.
 * Create returns the factory that registers this binding, and each value from the source reaches
 * the view through SetValueImpl.
 */
using Android.Graphics;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Platform.Converters;

namespace TechnicianTool.Droid.Bindings
{
    public class LabelTextColorBinding : MvxConvertingTargetBinding<TextView, Color>
    {
        public const string BINDING_NAME = "BindTextColor";

        public LabelTextColorBinding(TextView textView) : base(textView)
        {
        }

        public static IMvxPluginTargetBindingFactory Create()
        {
            return new MvxCustomBindingFactory<TextView>(BINDING_NAME,
                TextView => new LabelTextColorBinding(TextView));
        }

        /// <summary>
        /// OneWay means colors flow only from the view model to the view and nothing is read back.
        /// </summary>
        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        protected override void SetValueImpl(TextView textView, Color color)
        {
            textView.SetTextColor(color);
        }
    }
}
