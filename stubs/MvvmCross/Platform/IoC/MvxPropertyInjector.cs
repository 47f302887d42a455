// Stand-in for MvvmCross 5's MvxPropertyInjector (MvvmCross.Platform.IoC): fills a built object's service properties from the container.
using System.Linq;
using System.Reflection;

namespace MvvmCross.Platform.IoC
{
    public class MvxPropertyInjector
    {
        /// <summary>
        /// Sets each public writable interface property that the container can resolve.
        /// </summary>
        public virtual void Inject(object target)
        {
            var properties = target.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(p => p.CanWrite && p.PropertyType.IsInterface);
            foreach (var property in properties)
            {
                object value;
                if (Mvx.IoCProvider.TryResolve(property.PropertyType, out value))
                {
                    property.SetValue(target, value);
                }
            }
        }
    }
}
