/*
 * Class-only marker; VersionSerialiser writes values of marked types as nested records.
 */
using System;

namespace DalvaLor.IO.SerializationUtils
{
	[AttributeUsage(AttributeTargets.Class)]
	public class VersionableAttribute:Attribute
	{
		public VersionableAttribute()
		{
		
		}
	}
}
