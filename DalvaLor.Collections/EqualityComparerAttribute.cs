using System;
using System.Reflection;
namespace DalvaLor.Collections {
	/// <summary>
    /// Names a class's own static equality comparison, which
    /// the normal .Net comparer interfaces don't allow.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class EqualityComparerAttribute : Attribute {
		MethodInfo method;
		public MethodInfo Method {
			get { return method; }
			set { method = value;}
		}
		public EqualityComparerAttribute(Type type,String name) {
			// Only public static methods are found. A bad name throws when the attribute instance
			// is constructed.
			method = type.GetMethod(name, BindingFlags.Static |
				BindingFlags.Public);
			if (method==null)
				throw(new ApplicationException(
					"Failed to get equality comparison from type"));
		}
	}
}
