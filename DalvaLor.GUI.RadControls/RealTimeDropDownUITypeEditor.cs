using System;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;

namespace DalvaLor.GUI.RadControls
{
	/// <summary>
	/// Drop-down editor whose control writes the property on each change through ValueChanged, not
	/// only when the drop-down closes.
	/// </summary>
	public abstract class RealTimeDropDownUITypeEditor : System.Drawing.Design.UITypeEditor, PropertyLayout.IEditor, IPropertyChangedNotifier
	{
		#region IPropertyChangedNotifier Members
		protected PropertyInfo propertyInfo=null;
		private object instance=null;
		PropertyLayout.PropertyChangedEventHandler propertyChangedHandler;
		PropertyLayout.PropertyChangingEventHandler propertyChangingHandler;
		public event PropertyLayout.PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				propertyChangedHandler+=value;
			}
			remove
			{
				propertyChangedHandler-=value;
			}
		}

		public event PropertyLayout.PropertyChangingEventHandler PropertyChanging
		{
			add
			{
				propertyChangingHandler+=value;
			}
			remove
			{
				propertyChangingHandler-=value;
			}
		}
		#endregion

		#region methods
		/// <summary>
		/// Override makes a control that will be the dropdown
		/// </summary>
		/// <param name="attribute"></param>
		/// <returns></returns>
		public abstract Control MakeControl(Attribute attribute,object curval);
		/// <summary>
		/// Returns the attribute to pass to MakeControl
		/// </summary>
		/// <remarks>
		/// Return null if there's no attribute upon which your class depends.  If there is an attribute, you should throw an exception 
		/// if there isn't exactly one, unless you return a value from GetDefaultAttribute.  In that case, the default will be used if
		/// the attribute is not present see ColourEditorAttribute for an example
		/// </remarks>
		public virtual Attribute GetDefaultAttribute()
		{
			return null;
		}
		/// <summary>
		/// Gets the type of the attibute on the member of which this is an editor--the attribute is passed to MakeControl
		/// and should be richer than the dropdown like Width and Height of the dropdown
		/// </summary>
		public abstract Type AttributeType
		{
			get;
		}
		/// <summary>
		/// Given the control (that MakeControl created), returns an object that will be assigned to the appropriate property
		/// </summary>
		/// <param name="c"></param>
		/// <returns></returns>
		public abstract object GetValue(Control c);
		#endregion
		#region constructor
		public RealTimeDropDownUITypeEditor()
		{
		}
		#endregion
		#region overrides
		public virtual Control MakeControl(PropertyLayout.PropertySpec ps,Control editingControl,object curValue,EventHandler handlerIfPropertiesChange)
		{
			Attribute attr=null;
			// Stored for ValueChanged, so one editor instance tracks one property at a time; the
			// latest MakeControl wins.
			propertyInfo=ps.pi;
			instance=ps.instance;

			if(AttributeType!=null)
			{
				// Inherited attributes count too.
				object[] customAttributes=propertyInfo.GetCustomAttributes(AttributeType,true);
				// Exactly one attribute is used as is. None falls back to GetDefaultAttribute, and
				// throws if that returns null. More than one always throws, even when a default
				// exists.
				if(customAttributes.Length!=1)
				{
					if(customAttributes.Length==0)
					{
						attr=GetDefaultAttribute();
					}
					if(attr==null)
					{
						throw new ApplicationException(string.Format("You must provide exactly one {0} attribute in order to use this editor",AttributeType.FullName));
					}
				}
				else
				{
					attr=customAttributes[0] as Attribute;
				}
			}
			return MakeControl(attr,curValue);
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// The context, its instance and the provider are assumed non-null here.
			IWindowsFormsEditorService edSvc=((IWindowsFormsEditorService)(provider.GetService(typeof(IWindowsFormsEditorService))));
			Type t=context.Instance.GetType();
			PropertyInfo pi=t.GetProperty(context.PropertyDescriptor.Name);
			Control c=MakeControl(new PropertyLayout.PropertySpec(pi,context.Instance,"",null),edSvc as Control,context.PropertyDescriptor.GetValue(context.Instance),null);
			// DropDownControl blocks until the drop-down closes, so GetValue reads the control's
			// final state.
			edSvc.DropDownControl(c);
			return GetValue(c);
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}
		
		#endregion
		#region event handlers
		/// <summary>
		/// Subclasses attach this to their control's change event, and the sender must be the
		/// control MakeControl built. Changing is raised before the write and Changed after it.
		/// </summary>
		protected void ValueChanged(object sender,EventArgs e)
		{
			object newVal=GetValue(sender as Control);
			OnPropertyChanging(new PropertyLayout.PropertyChangingEventArgs(newVal,new PropertyLayout.PropertySpec(propertyInfo,instance,null,null)));
			propertyInfo.SetValue(instance,newVal,null);
			OnPropertyChanged(new PropertyLayout.PropertyChangedEventArgs(newVal,new PropertyLayout.PropertySpec(propertyInfo,instance,null,null)));

		}
		#endregion
		
		#region Event Invokers
		protected void OnPropertyChanged(PropertyLayout.PropertyChangedEventArgs e)
		{
			if(propertyChangedHandler != null)
			{
				propertyChangedHandler(this,e);
			}
		}
		
		protected void OnPropertyChanging(PropertyLayout.PropertyChangingEventArgs e)
		{
			if(propertyChangingHandler != null)
			{
				propertyChangingHandler(this,e);
			}
		}
		#endregion
	}
}
