/*
 * A base for property editors that change a value through a modal dialog supplied by ShowDialog.
 * As a UITypeEditor, EditValue runs the dialog and returns the result to the caller without
 * writing the property. As a PropertyLayout editor, MakeControl builds a row with an edit button,
 * an optional nullify button and any extra controls from subclasses, and the click handlers write
 * the property themselves through reflection. Both paths raise PropertyChanging, then
 * PropertyChanged, with the new value. propertyInfo, instance and btn are overwritten by each
 * EditValue or MakeControl call, so an instance serves the property it last handled.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DalvaLor.GUI.GenericControls;
using DalvaLor.GUI.GenericControls.Controls;

namespace DalvaLor.GUI.RadControls
{
	public abstract class DialogBasedUITypeEditor : System.Drawing.Design.UITypeEditor, PropertyLayout.IEditor, IPropertyChangedNotifier
	{
		#region members
		/// <summary>
		/// Set only by EditValue, from the provider.
		/// </summary>
		protected IWindowsFormsEditorService edSvc=null;
		/// <summary>
		/// The property and object being edited, set by EditValue or MakeControl and read by the
		/// click handlers.
		/// </summary>
		protected PropertyInfo propertyInfo=null;
		protected object instance=null;
		PropertyLayout.PropertyChangedEventHandler propertyChangedHandler;
		PropertyLayout.PropertyChangingEventHandler propertyChangingHandler;
		#endregion

		#region IPropertyChangedNotifier Members

		public event DalvaLor.GUI.RadControls.PropertyLayout.PropertyChangedEventHandler PropertyChanged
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

		public event DalvaLor.GUI.RadControls.PropertyLayout.PropertyChangingEventHandler PropertyChanging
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

		#region Abstract Methods
		/// <summary>
		/// Given the current value, performs some action (like showing a colordialog) and returns the new value
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public abstract object ShowDialog(object value);
		#endregion

		#region Optional Methods
		/// <summary>
		/// Called by MakeControl after the edit and nullify buttons; AddAdditionalControlsForValue
		/// follows with the property's value at build time, as FolderUITypeEditor does to add its
		/// text box.
		/// </summary>
		protected virtual void AddAdditionalControls(HorizontalLayout hl)
		{

		}

		protected virtual void AddAdditionalControlsForValue(HorizontalLayout hl,object curVal)
		{

		}
		#endregion
		#region Concrete Methods
		public override object EditValue(ITypeDescriptorContext context,IServiceProvider provider,object value)
		{
			// Without a context, instance, provider or editor service, the value comes back
			// unchanged and no event is raised.
			if(context!=null&&context.Instance!=null&&provider!=null)
			{
				instance=context.Instance;
				Type t=instance.GetType();
				// Looks the property up by the descriptor's name on the instance's runtime type.
				this.propertyInfo=t.GetProperty(context.PropertyDescriptor.Name);
				
				edSvc=((IWindowsFormsEditorService)(provider.GetService(typeof(IWindowsFormsEditorService))));
				if(edSvc!=null)
				{
					value=ShowDialog(value);
					// The events fire with whatever ShowDialog returned, even the unchanged value.
					OnPropertyChanging(new PropertyLayout.PropertyChangingEventArgs(value,new PropertyLayout.PropertySpec(propertyInfo,instance,null,null)));
					OnPropertyChanged(new PropertyLayout.PropertyChangedEventArgs(value,new PropertyLayout.PropertySpec(propertyInfo,instance,null,null)));

				}
			}
			return value;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		/// <summary>
		/// Null keeps a text button; an image replaces its text, as SetButtonText shows.
		/// </summary>
		public virtual Image MakeButtonImage(object curVal)
		{
			return null;
		}

		/// <summary>
		/// Non-null adds a button with this caption that sets the property to null, and changes the
		/// edit caption to "Set...".
		/// </summary>
		public virtual string NullifyText
		{
			get
			{
				return null;
			}
		}
		/// <summary>
		/// When true, the caller's handler also gets the edit button's Click, after ButtonClicked,
		/// since it is added later.
		/// </summary>
		public virtual bool CanChangeProperties
		{
			get
			{
				return false;
			}
		}

		public virtual Control MakeControl(PropertyLayout.PropertySpec ps,Control editingControl,object curValue,EventHandler handlerIfPropertiesChange)
		{
			HorizontalLayout hl=new HorizontalLayout();
			this.propertyInfo=ps.pi;
			instance=ps.instance;
			// Reads the value through reflection rather than using curValue.
			object val=propertyInfo.GetValue(instance,null);
			Image im=MakeButtonImage(val);
			this.btn=DalvaLor.GUI.GenericControls.Controls.ControlFactory.Instance.MakeEditButton();
			if(im!=null)
			{
				btn.Image=im;
			}
			SetButtonText(btn);
			btn.Click+=this.ButtonClicked;
			btn.Tag=ps;
			if(this.CanChangeProperties)
			{
				btn.Click+=handlerIfPropertiesChange;
			}
			hl.Add(btn);
			if(this.NullifyText!=null)
			{
				Button nullify=global::DalvaLor.GUI.GenericControls.ControlUtils.MeasuredButton(this.NullifyText);
				nullify.Click+=this.NullifyClicked;
				hl.Add(nullify);
			}
			this.AddAdditionalControls(hl);
			AddAdditionalControlsForValue(hl,val);
			
			return hl;
		}

		protected void SetButtonText(Button btn)
		{
			// Without an image: "Edit..." when NullifyText is null, "Set..." when it is, say,
			// "Clear"; with an image the text is empty.
			if(btn.Image==null)
			{
				btn.Text=(this.NullifyText==null)?"Edit...":"Set...";
			}
			else
			{
				btn.Text="";
			}
		}
		Button btn=null;
		protected void ButtonClicked(object sender,EventArgs e)
		{
			object val=propertyInfo.GetValue(instance,null);
			Image im=MakeButtonImage(val);
			object newVal=ShowDialog(val);
			Image im2=MakeButtonImage(newVal);
			// Images are compared by reference, so a MakeButtonImage that builds a new image each
			// time always replaces it.
			if(im!=im2)
			{
				btn.Image=im2;
			}
			SetButtonText(btn);
			
			OnPropertyChanging(new PropertyLayout.PropertyChangingEventArgs(newVal,new PropertyLayout.PropertySpec(propertyInfo,instance,null,null)));
			// The write sits between the two events, so PropertyChanging handlers still read the
			// old value; it happens even if the dialog returned the same value.
			propertyInfo.SetValue(instance,newVal,null);
			OnPropertyChanged(new PropertyLayout.PropertyChangedEventArgs(newVal,new PropertyLayout.PropertySpec(propertyInfo,instance,null,null)));
		}

		protected void NullifyClicked(object sender,EventArgs e)
		{
			this.OnPropertyChanging(new PropertyLayout.PropertyChangingEventArgs(null,new PropertyLayout.PropertySpec(propertyInfo,instance,null,null)));
			propertyInfo.SetValue(instance,null,null);
			this.btn.Image=null;
			SetButtonText(btn);
			this.OnPropertyChanged(new PropertyLayout.PropertyChangedEventArgs(null,new PropertyLayout.PropertySpec(propertyInfo,instance,null,null)));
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
