/*
 * Sets one property of the settings object through reflection and can put the earlier value back.
 * The constructor keeps the PropertyInfo, the value to set and a display name for Description.
 * Execute stores the current value, passed through ObjUtils.DeepCopy, in oldVal. It then writes
 * the result of DeepCopy on newVal, not newVal itself. Undo writes oldVal back.
 */
using DalvaLor.Frameworks.ApplicationLib;
using System.Reflection;
using DalvaLor.GUI.RadControls;
using DalvaLor.Misc.Utilities;
using DalvaLor.Apps.ButtonIt.ProjectClasses;

namespace DalvaLor.Apps.ButtonIt.Commands
{
    public class SettingsPropertyChangeCommand : Command
    {
        private PropertyInfo propInfo;
        private object oldVal;
        private object newVal;
        private string propertyDesc;

        public override string Description
        {
            get
            {
                return "Change " + propertyDesc;
            }
        }

        public SettingsPropertyChangeCommand(PropertyInfo propInfo, object newVal)
        {
            this.propInfo = propInfo;
            this.newVal = newVal;
            // The name is fixed at construction; if it were "Title", Description would read
            // "Change Title".
            this.propertyDesc = PropertyLayout.DisplayName(propInfo);
        }

        public override void Execute(StdSettings settings)
        {
            AllSettings allSettings = settings as AllSettings;
            oldVal = ObjUtils.DeepCopy(propInfo.GetValue(allSettings, null));

            propInfo.SetValue(allSettings, ObjUtils.DeepCopy(newVal), null);
        }

        public override StdSettings Undo(StdSettings settings)
        {
            AllSettings allSettings = settings as AllSettings;

            // Execute refreshes oldVal on every run, so redo followed by undo restores the value
            // that was present just before that redo.
            propInfo.SetValue(allSettings, oldVal, null);

            return settings;
        }

        public override void NavigateToChange()
        {
            Form1.Instance.GotoBasic();
        }
    }
}
