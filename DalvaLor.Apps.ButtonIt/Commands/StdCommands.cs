/*
 * Undoable edit commands for a button project. Each class records at construction what it needs to
 * find its target later, such as group or state names, ids, copies or diffs. Execute and Undo then
 * cast the StdSettings they receive to AllSettings and change it in place. Many steps also refresh
 * views through Form1.Instance, and NavigateToChange switches the form to the page showing the
 * edit. Several Undo methods remove the last list entry, so they expect to run straight after
 * their own Execute, with nothing appended in between.
 */
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DalvaLor.Apps.ButtonIt.ProjectClasses;
using DalvaLor.Apps.ButtonIt.Styles;
using DalvaLor.Collections;
using DalvaLor.Frameworks.ApplicationLib;
using DalvaLor.Misc.Utilities;
using ButtonState = DalvaLor.Apps.ButtonIt.ProjectClasses.ButtonState;

namespace DalvaLor.Apps.ButtonIt.Commands
{
	/// <summary>
	/// This command adds a button to a group
	/// </summary>
	public class AddButtonCommand : Command
	{
		/// <summary>
		/// Execute passes this prototype through ObjUtils.DeepCopy each time, so the prototype
		/// object itself is never put into a group.
		/// </summary>
		ButtonSpec prototype;
		/// <summary>
		/// Only the group's name is kept; Execute, Undo and NavigateToChange each look the group up
		/// again by that name.
		/// </summary>
		string groupName;

		public override string Description
		{
			get { return "Add Button"; }
		}

		public AddButtonCommand(ButtonSpec prototype)
		{
			this.prototype = prototype;
			this.groupName = prototype.Group.Name;
		}

		public override void Execute(StdSettings settings)
		{
			// Preview updates are suspended while the button list changes and resumed at the end
			// of Execute.
			Form1.Instance.SuspendUpdatePreview(true);
			AllSettings allSettings = settings as AllSettings;

			ButtonGroup group = allSettings.GetButtonGroup(groupName);

			// add button
			ButtonSpec spec = ObjUtils.DeepCopy(prototype) as ButtonSpec;
			// The copy is attached to the group found in the given settings, not to the group
			// object the prototype pointed at.
			spec.Group = group;

			group.Buttons.Add(spec);

			Form1.Instance.SuspendUpdatePreview(false);
		}

		public override StdSettings Undo(StdSettings settings)
		{
			AllSettings allSettings = settings as AllSettings;

			ButtonGroup group = allSettings.GetButtonGroup(groupName);
			// Undo drops the last button, relying on Execute having appended it. For example, a
			// group with 3 buttons has 4 after Execute, and Undo removes index 3.
			group.Buttons.RemoveAt(group.Buttons.Count - 1);
			return settings;
		}

		public override void NavigateToChange()
		{
			AllSettings settings = AllSettings.Instance;

			Form1.Instance.GotoBasic();
			ButtonGroup group = settings.GetButtonGroup(groupName);
			Form1.Instance.CurrentGroup = group;
		}
	}

	/// <summary>
	/// Adds a button instance to the layout at a particular place
	/// </summary>
	public class AddButtonInstanceCommand : Command
	{
		string groupName;
		int specId;
		Point where;

		public override string Description
		{
			get { return "Add Button Instance"; }
		}

		/// <summary>
		/// A value of -1 means Execute has not run yet. After the first run it holds the new
		/// instance's id.
		/// </summary>
		int addedId = -1;

		public AddButtonInstanceCommand(ButtonSpec spec, Point where)
		{
			groupName = spec.Group.Name;
			specId = spec.Id;

			this.where = where;
		}

		public override void Execute(StdSettings settings)
		{
			AllSettings allSettings = settings as AllSettings;

			// add an instance
			ButtonGroup group = allSettings.GetButtonGroup(groupName);
			ButtonSpec spec = group.GetButtonSpec(specId);

			ButtonInstance instance;
			// A redo rebuilds the instance with the id from the first run, so commands that find
			// instances by id, such as DefineButtonVariationsCommand, still match it.
			if (addedId == -1)
				instance = new ButtonInstance(spec, where);
			else
				instance = new ButtonInstance(spec, where, addedId);
			addedId = instance.Id;

			allSettings.ButtonInstances.Add(instance);
			// The added instance joins the layout's drag-drop selection, and only its rectangle is
			// repainted.
			Form1.Instance.LayoutControl.DragDropAssistant.AddToSelection(instance);

			// refresh the layout
			Form1.Instance.LayoutControl.Invalidate(Form1.Instance.LayoutControl.NormalRectangle(instance));
		}

		public override StdSettings Undo(StdSettings settings)
		{
			AllSettings allSettings = settings as AllSettings;
			// This removes the last instance, so it assumes Execute's Add was the most recent
			// append to ButtonInstances.
			allSettings.ButtonInstances.RemoveAt(allSettings.ButtonInstances.Count - 1);
			return settings;
		}

		public override void NavigateToChange()
		{
			Form1.Instance.GotoLayout();
		}
	}

	/// <summary>
	/// Adds a group to the project
	/// </summary>
	public class AddGroupCommand : Command
	{
		string groupName;

		public override string Description
		{
			get { return "Add Group"; }
		}

		public AddGroupCommand(string groupName)
		{
			this.groupName = groupName;
		}

		public override void Execute(StdSettings settings)
		{
			AllSettings allSettings = settings as AllSettings;

			// Every Execute, including a redo, builds a new ButtonGroup object with the stored
			// name.
			ButtonGroup group = new ButtonGroup(groupName);
			allSettings.ButtonGroups.Add(group);
			// The group list is refreshed first, then the new group is made current.
			Form1.Instance.RefreshGroups();
			Form1.Instance.CurrentGroup = group;
		}

		public override StdSettings Undo(StdSettings settings)
		{
			AllSettings allSettings = settings as AllSettings;
			// Undo removes whichever group GetButtonGroup returns for the name.
			allSettings.ButtonGroups.Remove(allSettings.GetButtonGroup(groupName));
			Form1.Instance.RefreshGroups();
			return settings;
		}

		public override void NavigateToChange()
		{
			Form1.Instance.GotoBasic();
		}
	}

	/// <summary>
	/// Adds a state
	/// </summary>
	public class AddStateCommand : Command
	{
		string stateName;

		public override string Description
		{
			get { return "Add State"; }
		}

		public AddStateCommand(string stateName)
		{
			this.stateName = stateName;
		}

		public override void Execute(StdSettings settings)
		{
			AllSettings allSettings = settings as AllSettings;

			ButtonState state = new ButtonState(stateName);
			allSettings.ButtonStates.Add(state);
		}

		public override StdSettings Undo(StdSettings settings)
		{
			AllSettings allSettings = settings as AllSettings;
			allSettings.ButtonStates.Remove(allSettings.GetButtonState(stateName));
			return settings;
		}

		public override void NavigateToChange()
		{
			Form1.Instance.GotoBindings();
		}
	}

	/// <summary>
	/// Binds a state to a GUI state
	/// </summary>
	public class BindCommand : Command
	{
		string stateName;

		/// <summary>
		/// Set in Execute. A null value means bt had no state bound, and Undo then binds null
		/// again.
		/// </summary>
		string oldStateName;
		GuiState bt;

		public override string Description
		{
			get { return "Binding"; }
		}

		public BindCommand(GuiState bt, string stateName)
		{
			this.stateName = stateName;
			this.bt = bt;
		}

		public override void Execute(StdSettings settings)
		{
			AllSettings allSettings = settings as AllSettings;

			ButtonState newState = allSettings.GetButtonState(stateName);
			ButtonState oldState = allSettings.GetState(bt);
			// The previous binding is stored as a name, so Undo looks the state up again in the
			// settings it is given.
			oldStateName = oldState == null ? null : oldState.Name;

			allSettings.SetState(bt, newState);
		}

		public override StdSettings Undo(StdSettings settings)
		{
			AllSettings allSettings = settings as AllSettings;

			if (oldStateName == null)
				allSettings.SetState(bt, null);
			else
			{
				ButtonState state = allSettings.GetButtonState(oldStateName);
				allSettings.SetState(bt, state);
			}

			return settings;
		}

		public override void NavigateToChange()
		{
			Form1.Instance.GotoBindings();
		}
	}

	/// <summary>
	/// Changes a spec
	/// </summary>
	public class ChangeButtonSpecCommand : Command
	{
		ButtonSpec oldSpec;
		ButtonSpec newSpec;
		string groupName;

		public override string Description
		{
			get { return "Change Button Properties"; }
		}

		public ChangeButtonSpecCommand(ButtonSpec oldSpec, ButtonSpec newSpec)
		{
			// Both specs are stored through ObjUtils.DeepCopy rather than as the caller's
			// references. The group name comes from the old spec.
			this.oldSpec = ObjUtils.DeepCopy(oldSpec) as ButtonSpec;
			this.newSpec = ObjUtils.DeepCopy(newSpec) as ButtonSpec;

			this.groupName = oldSpec.Group.Name;
		}

		public override void Execute(StdSettings settings)
		{
			AllSettings allSettings = settings as AllSettings;
			ButtonGroup group = allSettings.GetButtonGroup(groupName);

			// Every button whose Id equals newSpec.Id is replaced with a fresh copy attached to
			// this group. Undo also matches on newSpec.Id, so the old and new specs are expected
			// to share an Id.
			for (int i = 0; i < group.Buttons.Count; i++)
			{
				ButtonSpec bs = group.Buttons[i];
				if (bs.Id == newSpec.Id)
				{
					ButtonSpec spec = ObjUtils.DeepCopy(newSpec) as ButtonSpec;
					spec.Group = group;
					group.Buttons[i] = spec;
				}
			}

			// The style cache is invalidated before the preview is redrawn.
			allSettings.InvalidateStyleCache();
			Form1.Instance.UpdatePreview();
		}

		public override StdSettings Undo(StdSettings settings)
		{
			AllSettings allSettings = settings as AllSettings;
			ButtonGroup group = allSettings.GetButtonGroup(groupName);

			for (int i = 0; i < group.Buttons.Count; i++)
			{
				ButtonSpec bs = group.Buttons[i];
				if (bs.Id == newSpec.Id)
				{
					// The copy is inserted rather than oldSpec itself, so the stored spec stays
					// unchanged across repeated undo and redo.
					ButtonSpec spec = ObjUtils.DeepCopy(oldSpec) as ButtonSpec;
					spec.Group = group;
					group.Buttons[i] = spec;
				}
			}

			allSettings.InvalidateStyleCache();
			Form1.Instance.UpdatePreview();
			return settings;
		}

		public override void NavigateToChange()
		{
			Form1.Instance.GotoBasic();
		}
	}

	/// <summary>
	/// Changes the image destination folder
	/// </summary>
	public class ChangeImageDestinationCommand : Command
	{
		string oldDest, newDest;
		public override string Description
		{
			get { return "Change Image Destination"; }
		}

		public ChangeImageDestinationCommand(string oldDest, string newDest)
		{
			this.oldDest = oldDest;
			this.newDest = newDest;
		}

		public override void Execute(StdSettings settings)
		{
			AllSettings allSettings = settings as AllSettings;
			allSettings.Destination = newDest;
		}

		public override StdSettings Undo(StdSettings settings)
		{
			AllSettings allSettings = settings as AllSettings;
			allSettings.Destination = oldDest;

			return settings;
		}
	}

	/// <summary>
	/// Changes the variations included in a state
	/// </summary>
	public class ChangeStateCommand : Command
	{
		ArrayList oldIncluded;
		ArrayList newIncluded;
		string stateName;

		public override string Description
		{
			get { return "Change Variations Used In State"; }
		}

		public ChangeStateCommand(string stateName, ArrayList oldIncluded, ArrayList newIncluded)
		{
			// Both lists are copied into new ArrayLists, so later changes to the caller's lists do
			// not reach this command.
			this.oldIncluded = new ArrayList(oldIncluded);
			this.newIncluded = new ArrayList(newIncluded);
			this.stateName = stateName;
		}

		public override void Execute(StdSettings settings)
		{
			AllSettings allSettings = settings as AllSettings;
			ButtonState state = allSettings.GetButtonState(stateName);
			// The stored list object itself is assigned, so the state and the command share it
			// after Execute. Undo does the same with oldIncluded.
			state.IncludedVariations = newIncluded;
		}

		public override StdSettings Undo(StdSettings settings)
		{
			AllSettings allSettings = settings as AllSettings;
			ButtonState state = allSettings.GetButtonState(stateName);
			state.IncludedVariations = oldIncluded;
			return settings;
		}

		public override void NavigateToChange()
		{
			AllSettings settings = AllSettings.Instance;

			Form1.Instance.GotoBindings();
			ButtonState state = settings.GetButtonState(stateName);
			Form1.Instance.ArbitraryBindingsControl.CurrentState = state;
		}
	}

	/// <summary>
	/// Changes the style for the entire set of buttons
	/// </summary>
	public class ChangeStyleCommand : Command
	{
		/// <summary>
		/// Both diffs are built on the first Execute, and later runs use only the diffs.
		/// </summary>
		Differ.DiffNode undoDiff, redoDiff;
		IStyle newVers = null;

		public ChangeStyleCommand(IStyle newVers)
		{
			this.newVers = newVers;
		}

		public override string Description
		{
			get { return "Change Style"; }
		}

		public override void Execute(StdSettings settings)
		{
			AllSettings allSettings = settings as AllSettings;
			// On the first run, newVers is installed as Style and then cleared. Later Executes
			// (redo) take the else branch and patch the current Style in place with redoDiff,
			// while Undo patches it in place with undoDiff.
			if (newVers != null)
			{
				// The two diffs compare the same pair of styles with the arguments swapped.
				undoDiff = Differ.PropertyDiff(newVers, allSettings.Style);
				redoDiff = Differ.PropertyDiff(allSettings.Style, newVers);

				allSettings.Style = newVers;
				newVers = null;
			}
			else
				Differ.ApplyDiffInPlace(redoDiff, allSettings.Style);
		}

		public override StdSettings Undo(StdSettings settings)
		{
			AllSettings allSettings = settings as AllSettings;
			Differ.ApplyDiffInPlace(undoDiff, allSettings.Style);
			return allSettings;
		}

		public override void NavigateToChange()
		{
			Form1.Instance.GotoBasic();
		}
	}

	/// <summary>
	/// Clears a group of buttons
	/// </summary>
	public class ClearGroupCommand : Command
	{
		string groupName;
		ArrayList removedInstances;
		ArrayList removedSpecs;

		public override string Description
		{
			get { return "Clear Button Group"; }
		}

		public ClearGroupCommand(string groupName)
		{
			this.groupName = groupName;
		}

		public override void Execute(StdSettings settings)
		{
			AllSettings allSettings = settings as AllSettings;
			ButtonGroup ibs = allSettings.GetButtonGroup(groupName);
			// Instances are removed first, then the specs.
			removedInstances = allSettings.RemoveGroupInstances(ibs);

			// The specs are copied before Clear, because Clear empties ibs.Buttons itself.
			removedSpecs = new ArrayList(ibs.Buttons);
			ibs.Buttons.Clear();

		}

		public override StdSettings Undo(StdSettings settings)
		{
			AllSettings allSettings = settings as AllSettings;
			ButtonGroup ibs = allSettings.GetButtonGroup(groupName);
			// Specs are re-added in their former order but appended after any buttons the group
			// holds now, each re-linked to the group found by name.
			foreach (ButtonSpec spec in removedSpecs)
			{
				spec.Group = ibs;
				ibs.Buttons.Add(spec);
			}

			// Instances go back at the end of ButtonInstances, not at their former positions.
			foreach (ButtonInstance inst in removedInstances)
				allSettings.ButtonInstances.Add(inst);

			return settings;
		}

		public override void NavigateToChange()
		{
			Form1.Instance.GotoBasic();
		}
	}

	/// <summary>
	/// Defines button variations
	/// </summary>
	public class DefineButtonVariationsCommand : Command
	{
		int instanceId;
		ArrayList variations;

		/// <summary>
		/// Set overwrites this on every call, so the field swaps between the two lists. Example:
		/// Execute with [A,B] on an instance holding [C] stores [C]. Undo then restores [C] and
		/// stores [A,B].
		/// </summary>
		private ArrayList oldVariations;

		public override string Description
		{
			get { return "Define Button Variations"; }
		}

		public DefineButtonVariationsCommand(int instanceId, ICollection variations)
		{
			this.variations = new ArrayList(variations);
			this.instanceId = instanceId;
		}

		/// <summary>
		/// Preview updates are suspended for the whole change. The variations list is cleared and
		/// refilled in place, the style cache is invalidated, and the layout context is regenerated
		/// before a full repaint.
		/// </summary>
		public void Set(StdSettings settings, ArrayList values)
		{
			Form1.Instance.SuspendUpdatePreview(true);
			AllSettings allSettings = settings as AllSettings;

			ButtonInstance instance = allSettings.GetButtonInstance(instanceId);
			// The copy is taken before Clear. During Undo, values still refers to the previous
			// list object, so reassigning this field does not affect the loop below.
			oldVariations = new ArrayList(instance.Variations);

			instance.Variations.Clear();

			foreach (object obj in values)
				instance.Variations.Add(obj);

			allSettings.InvalidateStyleCache();

			Form1.Instance.LayoutControl.RegenerateContext();
			Form1.Instance.LayoutControl.Invalidate();

			Form1.Instance.SuspendUpdatePreview(false);
		}

		public override void Execute(StdSettings settings)
		{
			Set(settings, variations);
		}

		public override StdSettings Undo(StdSettings settings)
		{
			Set(settings, oldVariations);
			return settings;
		}

		public override void NavigateToChange()
		{
			Form1.Instance.GotoLayout();
		}
	}

	/// <summary>
	/// Deletes a ButtonSpec and its instances
	/// </summary>
	public class DeleteButtonCommand : Command
	{
		int specId;
		ButtonSpec oldSpec;
		ArrayList removedInstances;
		string groupName;

		public override string Description
		{
			get { return "Delete Buttons"; }
		}

		public DeleteButtonCommand(ButtonSpec spec)
		{
			this.groupName = spec.Group.Name;
			this.specId = spec.Id;
		}

		public override void Execute(StdSettings settings)
		{
			AllSettings allSettings = settings as AllSettings;
			ButtonGroup ibs = allSettings.GetButtonGroup(groupName);
			removedInstances = new ArrayList();

			// The spec is found by id and kept in oldSpec so Undo can put the same object back.
			oldSpec = ibs.GetButtonSpec(specId);
			// The loop walks an IterIsolate over AllSettings.Instance.ButtonInstances while Remove
			// is called on that same list. Instances are matched by reference to oldSpec.
			foreach (ButtonInstance instance in new IterIsolate(AllSettings.Instance.ButtonInstances))
			{
				if (instance.Spec == oldSpec)
				{
					AllSettings.Instance.ButtonInstances.Remove(instance);
					removedInstances.Add(instance);
				}
			}

			ibs.Buttons.Remove(oldSpec);
			// The drag-drop assistant is notified after both the instances and the spec are gone.
			Form1.Instance.LayoutControl.DragDropAssistant.ModelChanged();
		}

		public override StdSettings Undo(StdSettings settings)
		{
			AllSettings allSettings = settings as AllSettings;
			ButtonGroup ibs = allSettings.GetButtonGroup(groupName);

			oldSpec.Group = ibs;
			// The original spec object is appended to the end of the group, and its instances are
			// appended to the end of ButtonInstances.
			ibs.Buttons.Add(oldSpec);

			foreach (ButtonInstance instance in removedInstances)
			{
				allSettings.ButtonInstances.Add(instance);
			}

			return settings;
		}

		public override void NavigateToChange()
		{
			Form1.Instance.GotoBasic();
		}
	}

	/// <summary>
	/// Edits a variation completely
	/// </summary>
	public class EditVariationCommand : Command
	{ 
		string description;
		string variationName;

		/// <summary>
		/// A null oldVal makes Undo delete the variation entry instead of restoring one.
		/// </summary>
		Differ.DiffNode oldVal;
		Differ.DiffNode newVal;

		public override string Description
		{
			get { return description; }
		}

		public EditVariationCommand(string description, string variationName, Differ.DiffNode oldVal, Differ.DiffNode newVal)
		{
			this.variationName = variationName;
			this.description = description;
			this.oldVal = ObjUtils.DeepCopy(oldVal) as Differ.DiffNode;
			this.newVal = ObjUtils.DeepCopy(newVal) as Differ.DiffNode;
		}

		public override void Execute(StdSettings settings)
		{
			// Variation reloading is suspended while the combo is refilled and the edited
			// variation is selected.
			Form1.Instance.SuspendReloadVariation(true);
			AllSettings allSettings = settings as AllSettings;
			// Execute stores newVal itself, while Undo stores a copy of oldVal.
			allSettings.Variations[variationName] = newVal;

			Form1.Instance.LoadVariationsCombo();
			Form1.Instance.SelectVariation(variationName);

			Form1.Instance.SuspendReloadVariation(false);
		}

		public override StdSettings Undo(StdSettings settings)
		{
			AllSettings allSettings = settings as AllSettings;
			if (oldVal == null)
				allSettings.Variations.Remove(variationName);
			else
				allSettings.Variations[variationName] = ObjUtils.DeepCopy(oldVal);

			return settings;
		}

		public override void NavigateToChange()
		{
			Form1.Instance.GotoVariations();
		}
	}

	
	/// <summary>
	/// Edits a property of a named group
	/// </summary>
	public class GroupPropertyChangeCommand : Command
	{
		private string groupName;
		private PropertyInfo propInfo;
		private object oldVal = null;
		private object newVal;

		public override string Description
		{
			get { return "Change group property" ; }
		}

		public GroupPropertyChangeCommand(string groupName, PropertyInfo propInfo, object newVal)
		{
			this.groupName = groupName;
			this.propInfo = propInfo;
			this.newVal = newVal;
		}

		public override void Execute(StdSettings settings)
		{
			AllSettings allSettings = settings as AllSettings;
			ButtonGroup group = allSettings.GetButtonGroup(groupName);
			// The current value is read again on every Execute, so a redo records whatever the
			// property held at that moment.
			oldVal = propInfo.GetValue(group, null);
			propInfo.SetValue(group, newVal, null);
		}

		public override StdSettings Undo(StdSettings settings)
		{
			AllSettings allSettings = settings as AllSettings;
			ButtonGroup group = allSettings.GetButtonGroup(groupName);
			propInfo.SetValue(group, oldVal, null);
			return settings;
		}

		public override void NavigateToChange()
		{
			Form1.Instance.GotoBasic();
		}
	}

	/// <summary>
	/// Loads a style
	/// </summary>
	public class LoadStyleCommand : Command
	{
		IStyle oldStyle, newStyle;

		public override string Description
		{
			get { return "Load Style"; }
		}

		public LoadStyleCommand(IStyle oldStyle, IStyle newStyle)
		{
			this.oldStyle = oldStyle;
			this.newStyle = newStyle;
		}

		public override void Execute(StdSettings settings)
		{
			AllSettings allSettings = settings as AllSettings;
			// Both Execute and Undo install a copy of the stored style, so edits to the active
			// style never change newStyle or oldStyle.
			allSettings.Style = ObjUtils.DeepCopy(newStyle) as IStyle;
			Form1.Instance.UpdatePreview();
		}

		public override StdSettings Undo(StdSettings settings)
		{
			AllSettings allSettings = settings as AllSettings;
			allSettings.Style = ObjUtils.DeepCopy(oldStyle) as IStyle;
			Form1.Instance.UpdatePreview();

			return settings;
		}

		public override void NavigateToChange()
		{
			Form1.Instance.GotoBasic();
		}
	}

	/// <summary>
	/// Loads a variation
	/// </summary>
	public class LoadVariationCommand : Command
	{
		string variationName;
		object variation;

		public override string Description
		{
			get { return "Load Variation"; }
		}

		public LoadVariationCommand(string variationName, object variation)
		{
			this.variationName = variationName;
			this.variation = variation;
		}

		public override void Execute(StdSettings settings)
		{
			AllSettings allSettings = settings as AllSettings;
			// A copy of the variation is stored under the name, replacing any existing entry.
			allSettings.Variations[variationName] = ObjUtils.DeepCopy(variation);
			Form1.Instance.VariationsChanged(variationName);
		}

		public override StdSettings Undo(StdSettings settings)
		{
			AllSettings allSettings = settings as AllSettings;
			// Undo deletes the name outright rather than restoring an earlier value, then reports
			// the change with a null name.
			allSettings.Variations.Remove(variationName);
			Form1.Instance.VariationsChanged(null);
			return settings;
		}

		public override void NavigateToChange()
		{
			Form1.Instance.GotoVariations();
		}
	}
}
