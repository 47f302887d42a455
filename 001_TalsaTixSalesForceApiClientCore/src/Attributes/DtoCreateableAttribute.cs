using System;

namespace TalsaTix.SalesForce.Api.Client.Core.Attributes
{
	/// <summary>
	/// Property can be set for create operations
	/// This attribute is safe to use on both, properties and fields
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
	public class DtoCreateableAttribute : Attribute
	{
		/// <summary>
		/// Only false or true matters to whatever reads this. The attribute alone does not enforce
		/// anything.
		/// </summary>
		public bool Createable { get; private set; }

		public DtoCreateableAttribute(bool createable)
		{
			Createable = createable;
		}
	}
}
