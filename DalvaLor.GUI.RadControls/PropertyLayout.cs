/*
 * Builds an editing panel by reflection over the public instance properties of the selected
 * object. Rebuild clears the previous rows, then AddRows and AddRow make one label and one editor
 * control for each property that is shown. They recurse into nested values that are shown inline,
 * and the nested rows join the category group of their top-level property. LayoutGroups either
 * stacks the group boxes itself or passes them to an ILayoutManager. Each editor control carries
 * its PropertySpec in Tag, and its change handler ends in Write, so no edit reaches the object
 * while populating is set. Edits that change which nested rows should exist go through
 * RebuildRows, which defers the rebuild once a window handle exists.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using DalvaLor.GUI.ColourControls;
using DalvaLor.GUI.GenericControls;
using DalvaLor.GUI.GenericControls.Dialogs;
using DalvaLor.Misc.Utilities;

namespace DalvaLor.GUI.RadControls
{
	/// <summary>
	/// Builds an editing panel from the public read/write properties of an object: one group box
	/// per category, a label and an editor control per property. The object is edited in place;
	/// PropertyChanging is raised before each write and PropertyChanged after it.
	/// </summary>
	public class PropertyLayout : System.Windows.Forms.UserControl
	{
		#region nested types
		/// <summary>
		/// Orders rows within one object, with lower values first. Properties without this
		/// attribute sort as Int32.MaxValue, so they come after every smaller priority.
		/// </summary>
		[AttributeUsage(AttributeTargets.Property)]
		public class PriorityAttribute : Attribute
		{
			private int priority;

			public PriorityAttribute(int priority)
			{
				this.priority = priority;
			}

			public int Priority
			{
				get { return priority; }
			}
		}

		/// <summary>
		/// A colour property that may be given an alpha below 255.
		/// </summary>
		[AttributeUsage(AttributeTargets.Property)]
		public class AllowTransparentAttribute : Attribute
		{
		}

		/// <summary>
		/// The property is written once, when the user commits the edit, not on every change.
		/// </summary>
		[AttributeUsage(AttributeTargets.Property)]
		public class NoDynamicUpdateAttribute : Attribute
		{
		}

		/// <summary>
		/// Raised by Write around each write it makes, and also forwarded from any editor that
		/// implements IPropertyChangedNotifier.
		/// </summary>
		public delegate void PropertyChangedEventHandler(object sender, PropertyChangedEventArgs e);
		public delegate void PropertyChangingEventHandler(object sender, PropertyChangingEventArgs e);

		public class PropertyChangedEventArgs : EventArgs
		{
			private object newVal;
			private PropertySpec property;

			public PropertyChangedEventArgs(object newVal, PropertySpec property)
			{
				this.newVal = newVal;
				this.property = property;
			}

			public object NewVal
			{
				get { return newVal; }
			}

			public PropertySpec Property
			{
				get { return property; }
			}
		}

		public class PropertyChangingEventArgs : EventArgs
		{
			private object newVal;
			private PropertySpec property;

			public PropertyChangingEventArgs(object newVal, PropertySpec property)
			{
				this.newVal = newVal;
				this.property = property;
			}

			public object NewVal
			{
				get { return newVal; }
			}

			public PropertySpec Property
			{
				get { return property; }
			}
		}

		/// <summary>
		/// A property of an owner object: pi is the property, instance the object that has it.
		/// </summary>
		public class PropertySpec
		{
			/// <summary>
			/// In AddRow, parent is the last entry of the path, which is always the same object as
			/// instance.
			/// </summary>
			public PropertyInfo pi;
			public object instance;
			public string category;
			public object parent;

			public PropertySpec(PropertyInfo pi, object instance, string category, object parent)
			{
				this.pi = pi;
				this.instance = instance;
				this.category = category;
				this.parent = parent;
			}
		}

		/// <summary>
		/// An editor that makes its own control for a property row.
		/// </summary>
		public interface IEditor
		{
			/// <summary>
			/// editingControl is this PropertyLayout. Invoking handlerIfPropertiesChange runs
			/// propertiesChanged, which schedules a rebuild of all rows.
			/// </summary>
			Control MakeControl(PropertySpec ps, Control editingControl, object curValue, EventHandler handlerIfPropertiesChange);
		}

		/// <summary>
		/// Takes over the placing of the group boxes.
		/// </summary>
		public interface ILayoutManager
		{
			/// <summary>
			/// Rebuild calls BeginLayoutChanges, then one of AddGroup, HideGroup, RestoreGroup or
			/// RemoveGroup for each box, then Relayout through LayoutGroups, and EndLayoutChanges
			/// last. Relayout is skipped while SuppressGroupBoxLayout is true.
			/// </summary>
			void BeginLayoutChanges();
			void EndLayoutChanges();
			void AddGroup(GroupBox box);
			void RemoveGroup(GroupBox box);
			void HideGroup(GroupBox box);
			void RestoreGroup(GroupBox box);
			void Relayout(bool firstTime);
		}

		/// <summary>
		/// One property to show: its place in the object tree and its group.
		/// </summary>
		private class Row
		{
			/// <summary>
			/// index is the property's position in the GetProperties array and breaks ties between
			/// equal priorities.
			/// </summary>
			public PropertyInfo pi;
			public object owner;
			public string category;
			public int priority;
			public int index;
		}

		private class RowOrder : IComparer
		{
			/// <summary>
			/// Sorts by priority, then by index. For example, index 0 with priority 1, index 1
			/// unmarked, and index 2 with priority 1 sort to the order 0, 2, 1.
			/// </summary>
			public int Compare(object a, object b)
			{
				Row ra = (Row) a;
				Row rb = (Row) b;
				if (ra.priority != rb.priority)
				{
					return ra.priority.CompareTo(rb.priority);
				}
				return ra.index.CompareTo(rb.index);
			}
		}
		#endregion

		#region members
		/// <summary>
		/// Category used for top-level properties that have no CategoryAttribute.
		/// </summary>
		private const string defaultCategory = "Misc";
		private object selectedObject;
		private bool allInline = false;
		private bool readOnly = false;
		private bool sizePerGroup = false;
		private bool suppressGroupBoxLayout = false;
		/// <summary>
		/// Set when LayoutGroups is skipped because layout is suppressed, so that lifting the
		/// suppression lays the boxes out.
		/// </summary>
		private bool layoutPending = false;
		private bool autoSize = false;
		private ILayoutManager layoutManager;
		/// <summary>
		/// Ordered by the first time each category is met. LayoutGroups stacks the boxes in this
		/// order.
		/// </summary>
		private OrderedDictionary groupBoxes = new OrderedDictionary();
		/// <summary>
		/// Maps each editor control to its label. SizeBox uses it to place the pair on one line.
		/// </summary>
		private Hashtable labels = new Hashtable();
		/// <summary>
		/// Editors this panel subscribed to, kept so that the next Rebuild can unsubscribe them.
		/// </summary>
		private ArrayList notifiers = new ArrayList();
		/// <summary>
		/// True while Rebuild runs, so that initial values set on new controls are not written
		/// back.
		/// </summary>
		private bool populating = false;
		private ToolTip toolTip = new ToolTip();
		private System.ComponentModel.Container components = null;
		#endregion

		public event PropertyChangedEventHandler PropertyChanged;
		public event PropertyChangingEventHandler PropertyChanging;

		public PropertyLayout()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			// 
			// PropertyLayout
			// 
			this.AutoScroll = true;
			this.Name = "PropertyLayout";
			this.Size = new System.Drawing.Size(320, 240);
		}
		#endregion

		#region properties
		/// <summary>
		/// The object edited. Every assignment, even of the same object, rebuilds the panel.
		/// </summary>
		public object SelectedObject
		{
			get { return selectedObject; }
			set
			{
				selectedObject = value;
				// Rebuilds with firstTime true, which is passed on to ILayoutManager.Relayout.
				Rebuild(true);
			}
		}

		/// <summary>
		/// When true every nested object that can be expanded is shown inline; otherwise only those
		/// marked ExpandInline.
		/// </summary>
		public bool AllInline
		{
			get { return allInline; }
			set { allInline = value; }
		}

		public bool ReadOnly
		{
			get { return readOnly; }
			set
			{
				readOnly = value;
				// Affects only the boxes that exist now. Rebuild applies the flag again to every
				// box it keeps or makes.
				foreach (GroupBox box in groupBoxes.Values)
				{
					box.Enabled = !readOnly;
				}
			}
		}

		/// <summary>
		/// When true each group box is sized to its own rows, with its own label column;
		/// otherwise all share one width and one label column.
		/// </summary>
		public bool SizePerGroup
		{
			get { return sizePerGroup; }
			set { sizePerGroup = value; }
		}

		/// <summary>
		/// While true the group boxes are not laid out; setting it back to false lays them out.
		/// </summary>
		public bool SuppressGroupBoxLayout
		{
			get { return suppressGroupBoxLayout; }
			set
			{
				suppressGroupBoxLayout = value;
				// Lays out only if a layout was actually skipped while suppression was on.
				if (!suppressGroupBoxLayout && layoutPending)
				{
					LayoutGroups(true);
				}
			}
		}

		/// <summary>
		/// When true the control takes the size of its content after every rebuild.
		/// </summary>
		public new bool AutoSize
		{
			get { return autoSize; }
			set
			{
				autoSize = value;
				if (autoSize)
				{
					// A docked control would have its size set by its parent, so docking is turned
					// off before sizing.
					Dock = DockStyle.None;
					AutoSizeNow();
				}
			}
		}

		public ILayoutManager LayoutManager
		{
			get { return layoutManager; }
			set { layoutManager = value; }
		}

		/// <summary>
		/// The group boxes by category name.
		/// </summary>
		public IDictionary GroupBoxes
		{
			get { return groupBoxes; }
		}
		#endregion

		#region public methods
		/// <summary>
		/// The label shown beside an editor control.
		/// </summary>
		public Label Label(Control editor)
		{
			return labels[editor] as Label;
		}

		/// <summary>
		/// Sizes the control to its group boxes.
		/// </summary>
		public void AutoSizeNow()
		{
			int width = 0;
			int height = 0;
			foreach (GroupBox box in groupBoxes.Values)
			{
				// With a layout manager the boxes may be parented elsewhere, so only boxes that
				// are direct children count. Boxes reaching right 200 and bottom 150 give a size
				// of 204 by 154.
				if (box.Parent == this)
				{
					width = Math.Max(width, box.Right);
					height = Math.Max(height, box.Bottom);
				}
			}
			Size size = new Size(width + 4, height + 4);
			// Assigns Size only when it differs, which avoids setting the size again when nothing
			// changed.
			if (size != Size)
			{
				Size = size;
			}
		}

		/// <summary>
		/// The label text of a property: its DisplayName attribute, else its name.
		/// </summary>
		public static string DisplayName(PropertyInfo pi)
		{
			// The GenericControls attribute wins over the System.ComponentModel one when both are
			// present.
			object[] names = pi.GetCustomAttributes(typeof(DalvaLor.GUI.GenericControls.DisplayNameAttribute), true);
			if (names.Length > 0)
			{
				return ((DalvaLor.GUI.GenericControls.DisplayNameAttribute) names[0]).Name;
			}
			names = pi.GetCustomAttributes(typeof(System.ComponentModel.DisplayNameAttribute), true);
			if (names.Length > 0)
			{
				return ((System.ComponentModel.DisplayNameAttribute) names[0]).DisplayName;
			}
			return pi.Name;
		}

		/// <summary>
		/// Edits a copy of the object in a dialog. Returns the edited copy on OK, the original
		/// object otherwise.
		/// </summary>
		public static object EditUsingDialog(object obj, string title)
		{
			// The panel writes into the copy as the user edits, so Cancel leaves obj as it was.
			object copy = ObjUtils.DeepCopy(obj);
			PropertyLayout pl = new PropertyLayout();
			pl.AllInline = false;
			pl.SelectedObject = copy;
			pl.AutoSize = true;
			if (ControlDisplayer.ShowDialog(pl, title, true) == DialogResult.OK)
			{
				return copy;
			}
			return obj;
		}
		#endregion

		#region building
		private void Rebuild(bool firstTime)
		{
			populating = true;
			try
			{
				// A fresh delegate for the same target and method equals the one that was added,
				// so these removals detach the handlers.
				foreach (IPropertyChangedNotifier notifier in notifiers)
				{
					notifier.PropertyChanged -= new PropertyChangedEventHandler(editor_PropertyChanged);
					notifier.PropertyChanging -= new PropertyChangingEventHandler(editor_PropertyChanging);
				}
				notifiers.Clear();
				labels.Clear();
				// Without a manager every box is discarded and made again. With one, the boxes are
				// kept but emptied, so the manager's references stay valid.
				if (layoutManager == null)
				{
					Controls.Clear();
					groupBoxes.Clear();
				}
				else
				{
					layoutManager.BeginLayoutChanges();
					foreach (GroupBox box in groupBoxes.Values)
					{
						box.Controls.Clear();
					}
				}

				if (selectedObject != null)
				{
					// path holds the objects from the root down to the current one and stops
					// inline recursion from looping on cycles.
					ArrayList path = new ArrayList();
					path.Add(selectedObject);
					AddRows(selectedObject, null, path);
				}

				if (layoutManager != null)
				{
					// The keys are copied because boxes may be removed from groupBoxes inside the
					// loop.
					ArrayList names = new ArrayList(groupBoxes.Keys);
					foreach (string name in names)
					{
						GroupBox box = (GroupBox) groupBoxes[name];
						// Without an object every group is removed. A group with no rows is
						// hidden. A group never placed is sized and added. Any other group is
						// restored.
						if (selectedObject == null)
						{
							layoutManager.RemoveGroup(box);
							groupBoxes.Remove(name);
						}
						else if (box.Controls.Count == 0)
						{
							layoutManager.HideGroup(box);
						}
						else if (box.Parent == null)
						{
							// A new box is sized before the manager places it.
							SizeBox(box);
							layoutManager.AddGroup(box);
						}
						else
						{
							layoutManager.RestoreGroup(box);
						}
					}
				}
				foreach (GroupBox box in groupBoxes.Values)
				{
					box.Enabled = !readOnly;
				}
				LayoutGroups(firstTime);
				if (layoutManager != null)
				{
					layoutManager.EndLayoutChanges();
				}
			}
			finally
			{
				populating = false;
			}
		}

		/// <summary>
		/// Adds the rows of an object's properties, ordered by priority. Nested rows go in the
		/// group of their top-level property.
		/// </summary>
		private void AddRows(object obj, string category, ArrayList path)
		{
			ArrayList rows = new ArrayList();
			// A property's position in this array becomes row.index, the tie-breaker in RowOrder.
			PropertyInfo[] properties = obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
			for (int i = 0; i < properties.Length; i++)
			{
				PropertyInfo pi = properties[i];
				if (!Shown(pi))
				{
					continue;
				}
				Row row = new Row();
				row.pi = pi;
				row.owner = obj;
				row.index = i;
				row.priority = Int32.MaxValue;
				PriorityAttribute priority = Attribute.GetCustomAttribute(pi, typeof(PriorityAttribute), true) as PriorityAttribute;
				if (priority != null)
				{
					row.priority = priority.Priority;
				}
				row.category = category;
				// A nested call passes the parent row's category in, so the attribute is read only
				// for top-level properties.
				if (row.category == null)
				{
					CategoryAttribute cat = Attribute.GetCustomAttribute(pi, typeof(CategoryAttribute), true) as CategoryAttribute;
					row.category = (cat == null) ? defaultCategory : cat.Category;
				}
				rows.Add(row);
			}
			// ArrayList.Sort is not stable, so RowOrder's index tie-break is what keeps the
			// GetProperties order among equal priorities.
			rows.Sort(new RowOrder());
			foreach (Row row in rows)
			{
				AddRow(row, path);
			}
		}

		private static bool HasAttribute(MemberInfo member, Type attributeType)
		{
			return member.GetCustomAttributes(attributeType, true).Length > 0;
		}

		private static EditorAttribute EditorOf(PropertyInfo pi)
		{
			// Takes the first editor whose base type is UITypeEditor or whose base type name does
			// not resolve.
			foreach (EditorAttribute attr in pi.GetCustomAttributes(typeof(EditorAttribute), true))
			{
				Type baseType = Type.GetType(attr.EditorBaseTypeName);
				if (baseType == null || baseType == typeof(UITypeEditor))
				{
					return attr;
				}
			}
			return null;
		}

		private static TypeConverter ConverterOf(PropertyInfo pi)
		{
			// The converter is chosen in this order: the property's attribute, then the attribute
			// on the property type, then TypeDescriptor. A constructor taking the property type is
			// preferred over the parameterless one.
			TypeConverterAttribute attr = Attribute.GetCustomAttribute(pi, typeof(TypeConverterAttribute), true) as TypeConverterAttribute;
			if (attr == null)
			{
				attr = Attribute.GetCustomAttribute(pi.PropertyType, typeof(TypeConverterAttribute), true) as TypeConverterAttribute;
			}
			if (attr != null)
			{
				Type converterType = Type.GetType(attr.ConverterTypeName);
				if (converterType != null)
				{
					ConstructorInfo ctor = converterType.GetConstructor(new Type[] { typeof(Type) });
					if (ctor != null)
					{
						return (TypeConverter) ctor.Invoke(new object[] { pi.PropertyType });
					}
					return (TypeConverter) Activator.CreateInstance(converterType);
				}
			}
			return TypeDescriptor.GetConverter(pi.PropertyType);
		}

		private static bool IsCollectionRow(PropertyInfo pi)
		{
			// A collection gets a row only when it carries ObjectFactory, AllowOrdering or
			// ExpandInline.
			return typeof(ICollection).IsAssignableFrom(pi.PropertyType)
				&& (HasAttribute(pi, typeof(ObjectFactoryAttribute)) || HasAttribute(pi, typeof(AllowOrderingAttribute)) || HasAttribute(pi, typeof(ExpandInlineAttribute)));
		}

		private static bool IsSimple(Type type)
		{
			return type == typeof(Color) || type == typeof(bool) || type.IsEnum || type.IsPrimitive || type == typeof(string) || type == typeof(decimal);
		}

		/// <summary>
		/// Whether a property gets a row: readable and writable, not an indexer, not hidden, and
		/// something that can be edited.
		/// </summary>
		private static bool Shown(PropertyInfo pi)
		{
			// Indexers and read-only or write-only properties never get a row.
			if (pi.GetIndexParameters().Length > 0 || !pi.CanRead || !pi.CanWrite)
			{
				return false;
			}
			BrowsableAttribute browsable = Attribute.GetCustomAttribute(pi, typeof(BrowsableAttribute), true) as BrowsableAttribute;
			if (browsable != null && !browsable.Browsable)
			{
				return false;
			}
			if (EditorOf(pi) != null || IsSimple(pi.PropertyType))
			{
				return true;
			}
			// Collections without one of the three attributes are dropped here, before any
			// converter is asked.
			if (typeof(ICollection).IsAssignableFrom(pi.PropertyType))
			{
				return IsCollectionRow(pi);
			}
			TypeConverter converter = ConverterOf(pi);
			// Any other type needs a converter that can expand it, list standard values, or parse
			// a string.
			return converter.GetPropertiesSupported() || converter.GetStandardValuesSupported() || converter.CanConvertFrom(typeof(string));
		}

		private bool ShowInline(PropertyInfo pi, object value)
		{
			// Only non-null values whose converter exposes properties can expand. After that, the
			// attribute may be on the property, on its declared type, or on the runtime type of
			// the value.
			if (value == null || !ConverterOf(pi).GetPropertiesSupported())
			{
				return false;
			}
			return allInline || HasAttribute(pi, typeof(ExpandInlineAttribute))
				|| HasAttribute(pi.PropertyType, typeof(ExpandInlineAttribute)) || HasAttribute(value.GetType(), typeof(ExpandInlineAttribute));
		}

		private GroupBox GroupFor(string category)
		{
			// OrderedDictionary returns null for a missing key, so the first row of a category
			// creates its box.
			GroupBox box = groupBoxes[category] as GroupBox;
			if (box == null)
			{
				box = new GroupBox();
				box.Name = category;
				box.Text = category;
				groupBoxes[category] = box;
			}
			// With a layout manager the box is not added here. Rebuild hands it over through
			// AddGroup instead.
			if (layoutManager == null && box.Parent == null)
			{
				Controls.Add(box);
			}
			return box;
		}

		private void AddRow(Row row, ArrayList path)
		{
			PropertyInfo pi = row.pi;
			object value = pi.GetValue(row.owner, null);
			PropertySpec spec = new PropertySpec(pi, row.owner, row.category, path[path.Count - 1]);
			Control control = MakeControl(spec, value);
			// A row with no control of its own can still add inline rows below.
			if (control != null)
			{
				GroupBox box = GroupFor(row.category);
				Label label = ControlUtils.MeasuredLabel(DisplayName(pi));
				DescriptionAttribute description = Attribute.GetCustomAttribute(pi, typeof(DescriptionAttribute), true) as DescriptionAttribute;
				if (description != null)
				{
					toolTip.SetToolTip(label, description.Description);
				}
				box.Controls.Add(label);
				box.Controls.Add(control);
				labels[control] = label;
			}
			// Skips a value already on the path, so an object that refers back to an ancestor is
			// not expanded again. The value is pushed before recursing and popped after.
			if (ShowInline(pi, value) && !path.Contains(value))
			{
				path.Add(value);
				AddRows(value, row.category, path);
				path.RemoveAt(path.Count - 1);
			}
		}

		/// <summary>
		/// The editor control of a row, or null when the row has none of its own (an object shown
		/// only through its inline rows).
		/// </summary>
		private Control MakeControl(PropertySpec spec, object value)
		{
			PropertyInfo pi = spec.pi;
			Type type = pi.PropertyType;
			EditorAttribute editorAttribute = EditorOf(pi);
			if (editorAttribute != null)
			{
				// GetType with true throws if the editor type name cannot be resolved.
				object editor = Activator.CreateInstance(Type.GetType(editorAttribute.EditorTypeName, true));
				IPropertyChangedNotifier notifier = editor as IPropertyChangedNotifier;
				if (notifier != null)
				{
					notifier.PropertyChanged += new PropertyChangedEventHandler(editor_PropertyChanged);
					notifier.PropertyChanging += new PropertyChangingEventHandler(editor_PropertyChanging);
					notifiers.Add(notifier);
				}
				// An editor that is not an IEditor still falls through to the built-in controls
				// below.
				IEditor iEditor = editor as IEditor;
				if (iEditor != null)
				{
					return iEditor.MakeControl(spec, this, value, new EventHandler(propertiesChanged));
				}
			}
			if (type == typeof(Color))
			{
				return MakeColourControl(spec, (Color) value);
			}
			if (type == typeof(bool))
			{
				CheckBox checkBox = new CheckBox();
				checkBox.Checked = (bool) value;
				checkBox.Tag = spec;
				checkBox.Size = new Size(20, 20);
				checkBox.CheckedChanged += new EventHandler(checkBox_CheckedChanged);
				return checkBox;
			}
			if (IsCollectionRow(pi))
			{
				return MakeCollectionControl(spec, value as ICollection);
			}
			if (type.IsEnum)
			{
				ArrayList values = new ArrayList();
				foreach (object v in Enum.GetValues(type))
				{
					// Enum values below zero are left out of the list.
					if (Convert.ToInt64(v) >= 0)
					{
						values.Add(v);
					}
				}
				return MakeComboBox(spec, values, value);
			}
			TypeConverter converter = ConverterOf(pi);
			if (converter.GetStandardValuesSupported())
			{
				ArrayList values = new ArrayList(converter.GetStandardValues());
				if (type.IsInterface || type.IsAbstract)
				{
					// A choice of types: the fresh instance of the current value's type stands
					// for the current value.
					for (int i = 0; i < values.Count; i++)
					{
						if (value != null && values[i].GetType() == value.GetType())
						{
							values[i] = value;
						}
					}
				}
				return MakeComboBox(spec, values, value);
			}
			// && binds tighter than ||. A text box is made for simple types, or for types that
			// parse from a string and do not expand.
			if (IsSimple(type) || converter.CanConvertFrom(typeof(string)) && !converter.GetPropertiesSupported())
			{
				TextBox textBox = new TextBox();
				// A null value shows as an empty box.
				textBox.Text = (value == null) ? "" : converter.ConvertToString(value);
				textBox.Tag = spec;
				textBox.Width = 160;
				textBox.TextChanged += new EventHandler(textBox_TextChanged);
				return textBox;
			}
			return null;
		}

		private ComboBox MakeComboBox(PropertySpec spec, ArrayList values, object value)
		{
			ComboBox comboBox = new ComboBox();
			// DropDownList allows only the listed values to be chosen.
			comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBox.Width = 160;
			foreach (object v in values)
			{
				comboBox.Items.Add(v);
			}
			// The selection is made before the handler is attached, so it writes nothing. If
			// several entries match, the last one stays selected.
			for (int i = 0; i < values.Count; i++)
			{
				if (Object.Equals(values[i], value))
				{
					comboBox.SelectedIndex = i;
				}
			}
			comboBox.Tag = spec;
			comboBox.SelectedIndexChanged += new EventHandler(comboBox_SelectedIndexChanged);
			return comboBox;
		}

		private Control MakeColourControl(PropertySpec spec, Color colour)
		{
			Button swatch = new Button();
			swatch.Size = new Size(60, 20);
			// Alpha is forced to 255 so the swatch always shows the opaque colour.
			swatch.BackColor = Color.FromArgb(255, colour);
			swatch.Tag = spec;
			swatch.Click += new EventHandler(swatch_Click);
			return swatch;
		}

		private Control MakeCollectionControl(PropertySpec spec, ICollection collection)
		{
			CollectionMaintainer maintainer = new CollectionMaintainer();
			maintainer.Size = new Size(320, 240);
			maintainer.Tag = spec;
			ObjectFactoryAttribute factory = Attribute.GetCustomAttribute(spec.pi, typeof(ObjectFactoryAttribute), true) as ObjectFactoryAttribute;
			if (factory != null)
			{
				// Binds the named factory method on the object that owns the property.
				maintainer.ObjectFactory = (CollectionMaintainer.ObjectFactoryDelegate) Delegate.CreateDelegate(typeof(CollectionMaintainer.ObjectFactoryDelegate), spec.instance, factory.MethodName);
			}
			maintainer.AllowOrdering = HasAttribute(spec.pi, typeof(AllowOrderingAttribute));
			if (collection != null)
			{
				// A null collection leaves the maintainer's own Collection in place.
				maintainer.Collection = collection;
			}
			maintainer.CollectionChanged += new CollectionMaintainer.CollectionChangedEventHandler(maintainer_CollectionChanged);
			maintainer.PropertyChanged += new EventHandler(maintainer_PropertyChanged);
			return maintainer;
		}

		private void SizeBox(GroupBox box)
		{
			// Rows start 16 pixels down, below the caption. Labels are skipped in the loop and
			// placed with their editor. With labelWidth 80, an editor sits at x 90; one 20 pixels
			// high at y 16 puts the next row at y 38.
			int y = 16;
			int labelWidth = LabelColumn(box);
			foreach (Control c in box.Controls)
			{
				Label label = c as Label;
				if (label != null)
				{
					continue;
				}
				label = Label(c);
				label.Location = new Point(4, y);
				label.Width = labelWidth;
				c.Location = new Point(labelWidth + 10, y);
				y = c.Bottom + 2;
			}
			ControlUtils.SizeToChildren(box, 6, 6);
		}

		private int LabelColumn(GroupBox box)
		{
			int width = 0;
			// Measures labels in this box alone, or in every box so that all the label columns
			// line up.
			foreach (GroupBox b in (sizePerGroup ? new GroupBox[] { box } : Boxes()))
			{
				foreach (Control c in b.Controls)
				{
					if (c is Label)
					{
						width = Math.Max(width, c.Width);
					}
				}
			}
			return width;
		}

		private GroupBox[] Boxes()
		{
			GroupBox[] boxes = new GroupBox[groupBoxes.Count];
			groupBoxes.Values.CopyTo(boxes, 0);
			return boxes;
		}

		/// <summary>
		/// Sizes the boxes and stacks them, or hands the layout to the LayoutManager.
		/// </summary>
		private void LayoutGroups(bool firstTime)
		{
			if (suppressGroupBoxLayout)
			{
				// Remembers the skipped layout for the SuppressGroupBoxLayout setter.
				layoutPending = true;
				return;
			}
			layoutPending = false;
			if (layoutManager != null)
			{
				layoutManager.Relayout(firstTime);
				return;
			}
			int width = 0;
			foreach (GroupBox box in groupBoxes.Values)
			{
				SizeBox(box);
				width = Math.Max(width, box.Width);
			}
			int y = 0;
			foreach (GroupBox box in groupBoxes.Values)
			{
				// AutoScrollPosition.Y is zero or negative. Adding it places boxes in scrolled
				// content coordinates; scrolled down 50 pixels, the first box goes to y -50.
				box.Location = new Point(0, y + AutoScrollPosition.Y);
				if (!sizePerGroup)
				{
					box.Width = width;
				}
				y += box.Height + 4;
			}
			if (autoSize)
			{
				AutoSizeNow();
			}
		}

		/// <summary>
		/// Rebuilds later, outside the event of the control that asked for it.
		/// </summary>
		private void RebuildRows()
		{
			// BeginInvoke needs a handle. Deferring lets the handler that asked return before its
			// control is cleared out of the box.
			if (IsHandleCreated)
			{
				BeginInvoke(new RebuildDelegate(Rebuild), new object[] { false });
			}
			else
			{
				Rebuild(false);
			}
		}

		private delegate void RebuildDelegate(bool firstTime);
		#endregion

		#region writing
		/// <summary>
		/// Changing, the write, then Changed; nothing while the panel is being filled.
		/// </summary>
		private void Write(PropertySpec spec, object newVal)
		{
			// Controls fire change events while Rebuild sets their initial values, and this check
			// stops those from writing.
			if (populating)
			{
				return;
			}
			OnPropertyChanging(new PropertyChangingEventArgs(newVal, spec));
			spec.pi.SetValue(spec.instance, newVal, null);
			OnPropertyChanged(new PropertyChangedEventArgs(newVal, spec));
		}

		private void checkBox_CheckedChanged(object sender, EventArgs e)
		{
			CheckBox checkBox = (CheckBox) sender;
			Write((PropertySpec) checkBox.Tag, checkBox.Checked);
		}

		private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			ComboBox comboBox = (ComboBox) sender;
			PropertySpec spec = (PropertySpec) comboBox.Tag;
			// SelectedItem is null when nothing is selected, and that is never written.
			if (populating || comboBox.SelectedItem == null)
			{
				return;
			}
			Write(spec, comboBox.SelectedItem);
			// A newly chosen value that is shown inline needs its own nested rows, so every row is
			// rebuilt.
			if (ShowInline(spec.pi, comboBox.SelectedItem))
			{
				RebuildRows();
			}
		}

		private void textBox_TextChanged(object sender, EventArgs e)
		{
			TextBox textBox = (TextBox) sender;
			PropertySpec spec = (PropertySpec) textBox.Tag;
			object newVal;
			// Text that does not parse is not written, so the property keeps its last valid value
			// while the user types.
			try
			{
				newVal = ConverterOf(spec.pi).ConvertFromString(textBox.Text);
			}
			catch (Exception)
			{
				return;
			}
			Write(spec, newVal);
		}

		private void swatch_Click(object sender, EventArgs e)
		{
			Button swatch = (Button) sender;
			PropertySpec spec = (PropertySpec) swatch.Tag;
			// With dynamic update every colour change is written as it happens, and Cancel writes
			// the old colour back. Without it, only OK writes, once.
			Color old = (Color) spec.pi.GetValue(spec.instance, null);
			bool dynamicUpdate = !HasAttribute(spec.pi, typeof(NoDynamicUpdateAttribute));
			ColourCircleDialog dialog = new ColourCircleDialog();
			dialog.AllowTransparent = HasAttribute(spec.pi, typeof(AllowTransparentAttribute));
			dialog.Colour = old;
			dialog.Tag = swatch;
			if (dynamicUpdate)
			{
				dialog.ColourChanged += new EventHandler(dialog_ColourChanged);
			}
			if (dialog.ShowDialog() == DialogResult.OK)
			{
				if (!dynamicUpdate)
				{
					Write(spec, dialog.Colour);
				}
			}
			else if (dynamicUpdate && (Color) spec.pi.GetValue(spec.instance, null) != old)
			{
				Write(spec, old);
			}
			// Reads the property again, so the swatch shows whatever the object now holds.
			swatch.BackColor = Color.FromArgb(255, (Color) spec.pi.GetValue(spec.instance, null));
		}

		private void dialog_ColourChanged(object sender, EventArgs e)
		{
			ColourCircleDialog dialog = (ColourCircleDialog) sender;
			Button swatch = (Button) dialog.Tag;
			Write((PropertySpec) swatch.Tag, dialog.Colour);
			swatch.BackColor = Color.FromArgb(255, dialog.Colour);
		}

		private void maintainer_CollectionChanged(object sender, CollectionMaintainer.CollectionChangedEventArgs e)
		{
			CollectionMaintainer maintainer = (CollectionMaintainer) sender;
			PropertySpec spec = (PropertySpec) maintainer.Tag;
			// Builds a new instance of the property type, which must be an IList, and replaces the
			// property with it rather than changing the old collection.
			IList newCollection = (IList) Activator.CreateInstance(spec.pi.PropertyType);
			foreach (object o in e.NewCollection)
			{
				newCollection.Add(o);
			}
			Write(spec, newCollection);
		}

		private void maintainer_PropertyChanged(object sender, EventArgs e)
		{
			PropertySpec spec = (PropertySpec) ((Control) sender).Tag;
			// An item inside the collection changed. Only PropertyChanged is raised, with the
			// current value, and nothing is written.
			OnPropertyChanged(new PropertyChangedEventArgs(spec.pi.GetValue(spec.instance, null), spec));
		}

		private void editor_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanged(e);
		}

		private void editor_PropertyChanging(object sender, PropertyChangingEventArgs e)
		{
			OnPropertyChanging(e);
		}

		/// <summary>
		/// An editor changed the object behind a row, so rows that depend on it are made again.
		/// </summary>
		private void propertiesChanged(object sender, EventArgs e)
		{
			// Rebuilds all rows, deferred when a handle exists.
			RebuildRows();
		}

		protected void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, e);
			}
		}

		protected void OnPropertyChanging(PropertyChangingEventArgs e)
		{
			if (PropertyChanging != null)
			{
				PropertyChanging(this, e);
			}
		}
		#endregion
	}
}
