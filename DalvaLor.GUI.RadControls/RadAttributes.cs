using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DalvaLor.GUI.FontControls;

namespace DalvaLor.GUI.RadControls
{
	/// <summary>
	/// An editor that raises the PropertyLayout change events itself.
	/// </summary>
	public interface IPropertyChangedNotifier
	{
		event PropertyLayout.PropertyChangedEventHandler PropertyChanged;
		event PropertyLayout.PropertyChangingEventHandler PropertyChanging;
	}

	/// <summary>
	/// The object (or collection) is edited inline in the layout of its owner.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Property)]
	public class ExpandInlineAttribute : Attribute
	{
	}

	/// <summary>
	/// Names the method of the owner, an object M(CollectionMaintainer), that makes a new item
	/// for the collection property.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class ObjectFactoryAttribute : Attribute
	{
		private string methodName;

		public ObjectFactoryAttribute(string methodName)
		{
			this.methodName = methodName;
		}

		public string MethodName
		{
			get { return methodName; }
		}
	}

	/// <summary>
	/// The items of the collection property can be moved up and down.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class AllowOrderingAttribute : Attribute
	{
	}

	/// <summary>
	/// For an interface or abstract type: offers one new instance of every concrete type of its
	/// assembly that implements it, by name, and expands the chosen one.
	/// </summary>
	public class ExpandableInterfaceConverter : ExpandableObjectConverter
	{
		private Type type;

		public ExpandableInterfaceConverter(Type type)
		{
			this.type = type;
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			ArrayList values = new ArrayList();
			foreach (Type t in type.Assembly.GetTypes())
			{
				if (type.IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && t.GetConstructor(Type.EmptyTypes) != null)
				{
					values.Add(Activator.CreateInstance(t));
				}
			}
			return new StandardValuesCollection(values);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string name = value as string;
			if (name != null)
			{
				foreach (object o in GetStandardValues(context))
				{
					if (o.ToString() == name)
					{
						return o;
					}
				}
			}
			return base.ConvertFrom(context, culture, value);
		}
	}

	/// <summary>
	/// A track bar for an int property, within the range its IntTrackBar attribute gives.
	/// </summary>
	public class IntTrackBarUITypeEditor : RealTimeDropDownUITypeEditor
	{
		[AttributeUsage(AttributeTargets.Property)]
		public class IntTrackBar : Attribute
		{
			private int min;
			private int max;
			private int tickFrequency = 1;

			public IntTrackBar(int min, int max)
			{
				this.min = min;
				this.max = max;
			}

			public int Min
			{
				get { return min; }
			}

			public int Max
			{
				get { return max; }
			}

			public int TickFrequency
			{
				get { return tickFrequency; }
				set { tickFrequency = value; }
			}
		}

		public override Type AttributeType
		{
			get { return typeof(IntTrackBar); }
		}

		public override Control MakeControl(Attribute attribute, object curval)
		{
			IntTrackBar attr = (IntTrackBar) attribute;
			TrackBar trackBar = new TrackBar();
			trackBar.Minimum = attr.Min;
			trackBar.Maximum = attr.Max;
			trackBar.TickFrequency = attr.TickFrequency;
			trackBar.Value = Math.Max(attr.Min, Math.Min(attr.Max, (int) curval));
			trackBar.Width = 160;
			trackBar.Name = propertyInfo.Name;
			trackBar.ValueChanged += new EventHandler(ValueChanged);
			return trackBar;
		}

		public override object GetValue(Control c)
		{
			return ((TrackBar) c).Value;
		}
	}

	/// <summary>
	/// A track bar for a float property, within the range its FloatTrackBar attribute gives, in
	/// a thousand steps.
	/// </summary>
	public class FloatTrackBarUITypeEditor : RealTimeDropDownUITypeEditor
	{
		private const int steps = 1000;

		[AttributeUsage(AttributeTargets.Property)]
		public class FloatTrackBar : Attribute
		{
			private float min;
			private float max;

			public FloatTrackBar(float min, float max)
			{
				this.min = min;
				this.max = max;
			}

			public float Min
			{
				get { return min; }
			}

			public float Max
			{
				get { return max; }
			}
		}

		public override Type AttributeType
		{
			get { return typeof(FloatTrackBar); }
		}

		public override Control MakeControl(Attribute attribute, object curval)
		{
			FloatTrackBar attr = (FloatTrackBar) attribute;
			TrackBar trackBar = new TrackBar();
			trackBar.Minimum = 0;
			trackBar.Maximum = steps;
			trackBar.TickFrequency = steps / 10;
			float fraction = ((float) curval - attr.Min) / (attr.Max - attr.Min);
			trackBar.Value = (int) Math.Round(Math.Max(0f, Math.Min(1f, fraction)) * steps);
			trackBar.Tag = attr;
			trackBar.Width = 160;
			trackBar.Name = propertyInfo.Name;
			trackBar.ValueChanged += new EventHandler(ValueChanged);
			return trackBar;
		}

		public override object GetValue(Control c)
		{
			TrackBar trackBar = (TrackBar) c;
			FloatTrackBar attr = (FloatTrackBar) trackBar.Tag;
			return attr.Min + (attr.Max - attr.Min) * trackBar.Value / (float) steps;
		}
	}

	/// <summary>
	/// Chooses a font with the BigFontDialog.
	/// </summary>
	public class BigFontUITypeEditor : DialogBasedUITypeEditor
	{
		public override object ShowDialog(object value)
		{
			Font font = BigFontDialog.ChooseFont(value as Font);
			return (font == null) ? value : font;
		}
	}
}
