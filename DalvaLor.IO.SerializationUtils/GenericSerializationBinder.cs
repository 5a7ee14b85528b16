using System;
using System.Runtime.Serialization;

namespace DalvaLor.IO.SerializationUtils
{
	/// <summary>
	/// Provides a basic implementation of the SerializationBinder to simplify assembly version updating
	/// </summary>
	public class GenericSerializationBinder : SerializationBinder
	{
		SerializationBinder defaultBehaviour;
		public GenericSerializationBinder(SerializationBinder defaultBehaviour)
		{
			this.defaultBehaviour = defaultBehaviour;
		}
		
		#region SerializationBinder implementation
		public override Type BindToType(string assemblyName, string typeName)
		{
			// A registered mapping for the full type name wins over every search below.
			Type retVal=Serialize.GetBindingMapping(typeName+", "+assemblyName);
			if (retVal!=null)
				return retVal;
			Type temp=System.Type.GetType(typeName+", "+assemblyName,false,false);
			if (temp!=null)
			{
				// Compare by simple assembly name only, so a loaded build with another version is
				// used.
				string origAssemName=temp.Assembly.FullName.Split(',')[0];
				foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					string currentName=assembly.FullName.Split(',')[0];
					if (origAssemName==currentName)
					{
						temp=System.Type.GetType(typeName+", "+assembly.FullName,false,false);
						break;
					}
				}
			}
			
			if (temp==null)
			{
				
				//search for the same class name across all visible assemblies. This is useful when the assembly name has changed
				foreach (System.Reflection.Assembly curAssembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					foreach(Type type in curAssembly.GetTypes())
					{
						// Suffix match; the first type found in load order is returned.
						if (type.FullName.EndsWith(typeName))
						{
							return type;
						}
					}
				}
				
				//so far we're forgiving about namespaces. However, if the namespace has been moved to a new file then we need to do a worse search
				int lastDot=typeName.LastIndexOf(".");
				if (lastDot>=0)
				{
					// Keeps the leading dot, so only whole trailing name segments match.
					string shortName=typeName.Substring(lastDot);
					foreach (System.Reflection.Assembly curAssembly in AppDomain.CurrentDomain.GetAssemblies())
					{
						foreach(Type type in curAssembly.GetTypes())
						{
							if (type.FullName.EndsWith(shortName))
							{
								return type;
							}
						}
					}
				}
			}
			// The fallback binder runs only when no search above found a type.
			if (temp==null && defaultBehaviour!=null)
			{
				temp=defaultBehaviour.BindToType(assemblyName,typeName);
			}
			
			return temp;
		}
		
		#endregion
	}
}
