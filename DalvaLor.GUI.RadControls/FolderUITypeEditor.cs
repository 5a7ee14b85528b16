using System;
using System.Windows.Forms;
using System.ComponentModel.Design;
using DalvaLor.GUI.GenericControls.Controls;
using System.Drawing.Design;

namespace DalvaLor.GUI.RadControls
{
	/// <summary>
	/// Folder picker with a text box showing the path. Typing in the box writes the property on
	/// every change, just as picking a folder does.
	/// </summary>
	public class FolderUITypeEditor:DialogBasedUITypeEditor
	{
		TextBox textBox=null;
		/// <summary>
		/// One text box per editor, created on first use, so the TextChanged handler is attached
		/// only once.
		/// </summary>
		private TextBox GetTextBox()
		{
			if(textBox==null)
			{
				this.textBox=new TextBox();
				this.textBox.TextChanged+=new EventHandler(textBox_TextChanged);
			}
			return this.textBox;
		}

		void textBox_TextChanged(object sender, EventArgs e)
		{
			TextBox tb=GetTextBox();
			base.OnPropertyChanging(new PropertyLayout.PropertyChangingEventArgs(tb.Text,new PropertyLayout.PropertySpec(this.propertyInfo,this.instance,null,null)));
			propertyInfo.SetValue(instance,tb.Text,null);
			base.OnPropertyChanged(new PropertyLayout.PropertyChangedEventArgs(tb.Text,new PropertyLayout.PropertySpec(propertyInfo,instance,null,null)));
		}

		public override object ShowDialog(object value)
		{
			FolderBrowserDialog dialog=new FolderBrowserDialog();
			// The cast throws InvalidCastException when the current value is not a string or null.
			dialog.SelectedPath=(string)value;
			DialogResult res=dialog.ShowDialog();
			if(res==DialogResult.OK)
			{
				// The text box only shows the pick: TextChanged is unhooked meanwhile, so the
				// caller writes the property and raises both events, in order, once.
				TextBox tb=GetTextBox();
				tb.TextChanged-=new EventHandler(textBox_TextChanged);
				value=tb.Text=dialog.SelectedPath;
				tb.TextChanged+=new EventHandler(textBox_TextChanged);
			}
			return value;
			
		}

		/// <summary>
		/// Add the textbox with the current value
		/// </summary>
		/// <param name="hl"></param>
		/// <param name="curVal"></param>
		protected override void AddAdditionalControlsForValue(HorizontalLayout hl, object curVal)
		{
			TextBox tb=GetTextBox();
			// MakeControl sets propertyInfo and instance before calling this. That matters because
			// a text change here writes straight back to the property.
			tb.Text=(curVal==null)?"":curVal.ToString();
			hl.Add(tb);
		}
	}
}
