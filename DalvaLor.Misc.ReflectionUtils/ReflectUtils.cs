using System;
using System.Reflection;

namespace DalvaLor.Misc.ReflectionUtils {
	/// <summary>
	/// Reflection helpers shared by the serialisers and the differ.
	/// </summary>
	public class ReflectUtils {
		/// <summary>
		/// The first attribute of the given type on the member (inherited ones included), or null.
		/// </summary>
		public static Attribute GetAttribute(MemberInfo member, Type attributeType) {
			object[] attributes = member.GetCustomAttributes(attributeType, true);
			if(attributes.Length == 0) {
				return null;
			}
			return (Attribute)attributes[0];
		}
	}
}
