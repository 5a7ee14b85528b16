/*
 * Removes a named button group together with its button instances, and keeps both so they can be
 * put back. Execute looks up the group and has the settings remove and return that group's
 * instances. It then removes the group from ButtonGroups and refreshes the form's group display.
 * Undo adds the saved group and each saved instance back, so it needs a prior Execute to have
 * filled removedGroup and removedInstances.
 */
using System.Collections;
using DalvaLor.Frameworks.ApplicationLib;
using DalvaLor.Apps.ButtonIt.ProjectClasses;


namespace DalvaLor.Apps.ButtonIt.Commands
{
    public class RemoveGroupCommand : Command
    {
        private string groupName;
        private ButtonGroup removedGroup;
        private ArrayList removedInstances;

        public override string Description
        {
            get
            {
                return "Remove Group";
            }
        }

        public RemoveGroupCommand(string groupName)
        {
            this.groupName = groupName;
        }

        public override void Execute(DalvaLor.Frameworks.ApplicationLib.StdSettings settings)
        {
            AllSettings allSettings = settings as AllSettings;

            removedGroup = allSettings.GetButtonGroup(groupName);
            // The returned list is the only record of which instances were taken out, and Undo
            // re-adds exactly these.
            removedInstances = allSettings.RemoveGroupInstances(removedGroup);

            allSettings.ButtonGroups.Remove(removedGroup);
	
            Form1.Instance.RefreshGroups();

        }

        public override StdSettings Undo(StdSettings settings)
        {
            AllSettings allSettings = settings as AllSettings;

            allSettings.ButtonGroups.Add(removedGroup);
            foreach (ButtonInstance bi in removedInstances)
            {
                allSettings.ButtonInstances.Add(bi);
            }
			
            return settings;
        }

        public override void NavigateToChange()
        {
            Form1.Instance.GotoBasic();
        }
    }
}
