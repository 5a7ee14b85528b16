using System;

namespace DalvaLor.Misc.Utilities
{
	/// <summary>
	/// When applied to a property, denotes that the property holds objects on which to run the
	/// memberwise diff method.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class DiffRecursableAttribute : Attribute
	{
		public DiffRecursableAttribute()
		{
		}
	}
}
