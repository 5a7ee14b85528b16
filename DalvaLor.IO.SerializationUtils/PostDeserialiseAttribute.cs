/*
 * Class-only attribute holding a method name, given in the constructor and changeable afterwards
 * through MethodName.
 */
using System;

namespace DalvaLor.IO.SerializationUtils
{
	[AttributeUsage(AttributeTargets.Class)]
	public class PostDeserialiseAttribute:Attribute
	{
		
		private string methodName;
		
		
		public string MethodName
		{
			get
			{
				return methodName;
			}
			set
			{
				methodName = value;
			}
		}
		
		public PostDeserialiseAttribute(string methodName)
		{
			this.methodName=methodName;
		}
	}
}
