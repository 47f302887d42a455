using System;

namespace TalsaTix.SalesForce.Api.Client.Core.Attributes
{
	/// <summary>
	/// Property can be be set during update operations
	/// This attribute is safe to use on both, properties and fields
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
	public class DtoUpdateableAttribute : Attribute
	{
		/// <summary>
		/// AllowMultiple is false, so one member carries at most one updateable flag.
		/// </summary>
		public bool Updateable { get; private set; }

		public DtoUpdateableAttribute(bool updateable)
		{
			Updateable = updateable;
		}
	}
}
