// Stand-in for MvvmCross 5's MvxCommandCollectionBuilder (MvvmCross.Core.ViewModels): the commands an object offers, by name.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Input;

namespace MvvmCross.Core.ViewModels
{
    public class MvxCommandCollectionBuilder
    {
        /// <summary>
        /// Each public ICommand property of the owner whose name ends in "Command", by that name.
        /// </summary>
        public virtual IDictionary<string, ICommand> BuildCollectionFor(object owner)
        {
            return owner.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(p => p.CanRead && typeof(ICommand).IsAssignableFrom(p.PropertyType) && p.Name.EndsWith("Command"))
                .ToDictionary(p => p.Name, p => (ICommand)p.GetValue(owner));
        }
    }
}
