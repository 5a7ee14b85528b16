/*
 * Removes a set of button instances and undoes this by restoring a snapshot. The constructor keeps
 * only the ids of the instances it is given. Execute first copies the whole ButtonInstances list
 * into oldInstances, then looks up and removes each id's instance, and notifies the layout. Undo
 * empties the list and refills it from the snapshot, so the full list comes back as it was when
 * Execute ran, in the same order.
 */
using System.Collections;
using DalvaLor.Frameworks.ApplicationLib;
using DalvaLor.Apps.ButtonIt.ProjectClasses;

namespace DalvaLor.Apps.ButtonIt.Commands
{
    public class RemoveInstanceCommand : Command
    {
        public override string Description
        {
            get
            {
                return "Remove Button Instances";
            }
        }

        /// <summary>
        /// Ids rather than objects, so Execute finds the instances in whichever settings object it
        /// receives.
        /// </summary>
        ArrayList instanceIds = new ArrayList();
        ArrayList oldInstances = new ArrayList();

        public RemoveInstanceCommand(ArrayList instances)
        {
            foreach (ButtonInstance bi in instances)
            {
                instanceIds.Add(bi.Id);
            }
        }

        public override void Execute(StdSettings settings)
        {
            AllSettings allSettings = settings as AllSettings;

            // The copy is taken before any removal and is a separate ArrayList, so the removals
            // below do not change it.
            oldInstances = new ArrayList((ICollection)allSettings.ButtonInstances);

            foreach (int id in instanceIds)
            {
                ButtonInstance instance = allSettings.GetButtonInstance(id);
                allSettings.ButtonInstances.Remove(instance);
            }
            Form1.Instance.LayoutControl.DragDropAssistant.ModelChanged();
        }

        public override StdSettings Undo(StdSettings settings)
        {
            AllSettings allSettings = settings as AllSettings;

            // Clearing first stops the instances that were never removed from being added a second
            // time.
            allSettings.ButtonInstances.Clear();
            foreach (ButtonInstance bi in oldInstances)
            {
                allSettings.ButtonInstances.Add(bi);
            }

            return settings;
        }

        public override void NavigateToChange()
        {
            Form1.Instance.GotoLayout();
        }
    }
}
