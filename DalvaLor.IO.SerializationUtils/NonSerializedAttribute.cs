/*
 * Field-only marker attribute carrying no data; only its presence can be tested.
 */
using System;

namespace DalvaLor.IO.SerializationUtils
{
    [AttributeUsage(AttributeTargets.Field)]
	public class NonSerializedAttribute:Attribute
	{
		public NonSerializedAttribute()
		{
		}
	}
}
