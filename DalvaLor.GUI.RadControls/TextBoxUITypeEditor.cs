/*
 * Edits a property as text in a multiline text box that drops down, writing the converted value on
 * each text change through the base class's ValueChanged. Its size comes from the nested Attribute
 * on the property, or 180 by 20 when there is none. Text goes back unchanged for strings; other
 * types go through their public static Parse(string).
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;

namespace DalvaLor.GUI.RadControls
{
	public class TextBoxUITypeEditor:RealTimeDropDownUITypeEditor
	{

		#region overrides
		public override System.Attribute GetDefaultAttribute()
		{
			return new Attribute(180,20);
		}
		/// <summary>
		/// Set in MakeControl from the current value's runtime type, or the declared property type
		/// when the value is null.
		/// </summary>
		private Type valType;
		public override object GetValue(Control c)
		{
			TextBox tb=c as TextBox;
			string val=tb.Text;
			if(valType==typeof(string))
			{
				return val;
			}
			//case where valType is another simple type (like int, or double) or has the user provided a Parse(string) static method?
			MethodInfo mi=valType.GetMethod("Parse",BindingFlags.Static|BindingFlags.Public,null,new Type[]{typeof(string)},null);
			if(mi==null)
			{
				throw new ApplicationException("Couldn't convert from string");
			}
			else
			{
				try
				{
					return mi.Invoke(null,new object[]{val});
				}
				catch(Exception)//not much that I can do here--very much reflection must fail somehow sometimes.  
				{
					// When Parse throws, as for "abc" into an int, the type's default instance,
					// here 0, is returned instead.
					return Activator.CreateInstance(valType);
				}
			}
		}

		public override Type AttributeType
		{
			get
			{
				return typeof(Attribute);
			}
		}

		public override Control MakeControl(System.Attribute attribute, object curval)
		{
			Attribute attr=attribute as Attribute;
			TextBox tb=new TextBox();
			valType=(curval==null)?propertyInfo.PropertyType:curval.GetType();
			tb.Text=(curval==null)?"":curval.ToString();
			tb.TextChanged+=new EventHandler(ValueChanged);
			tb.Multiline=true;
			tb.Size=new System.Drawing.Size(attr.Width,attr.Height);
			tb.Name=propertyInfo.Name;
			return tb;
		}

		#endregion
		/// <summary>
		/// Inside this editor, Attribute means this nested class, so the overrides spell out
		/// System.Attribute.
		/// </summary>
		[AttributeUsage(AttributeTargets.Property)]
		public class Attribute:System.Attribute
		{
			private int width;

			public int Width
			{
				get
				{
					return width;
				}
				set
				{
					width=value;
				}
			}
			private int height;

			public int Height
			{
				get
				{
					return height;
				}
				set
				{
					height=value;
				}
			}

			public Attribute(int width,int height)
			{
				this.width=width;
				this.height=height;
			}
		}
	}
}
