/*
 * Attribute allowed only on properties. It holds a display name string, which is given in the
 * constructor and can also be set later.
 */
using System;

namespace DalvaLor.GUI.GenericControls
{
	/// <summary>
	/// Summary description for DisplayNameAttribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class DisplayNameAttribute : Attribute
	{
		string name;
		public string Name
		{
			get{return name;}
			set{name = value;}
		}
		public DisplayNameAttribute(string name)
		{
			this.name = name;
		}
	}
}
