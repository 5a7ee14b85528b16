/*
 * Records one button instance's move so it can be redone or reverted. The constructor keeps the
 * instance id with its position before and after the move. Execute writes the new point to the
 * instance's Where, Undo writes the old one back, and both then tell the layout's drag-and-drop
 * helper that the model changed.
 */
using DalvaLor.Frameworks.ApplicationLib;
using System.Drawing;
using DalvaLor.Apps.ButtonIt.ProjectClasses;


namespace DalvaLor.Apps.ButtonIt.Commands
{
    public class MoveButtonCommand : Command
    {
        /// <summary>
        /// Only the id is kept, not the ButtonInstance, so each call looks the instance up again in
        /// the settings object it is given.
        /// </summary>
        private int id;
        private Point oldPos;
        private Point newPos;
        
        public override string Description
        {
            get
            {
                return "Move Button Instance";
            }
        }

        public MoveButtonCommand(int id, Point oldPos, Point newPos)
        {
            this.id = id;
            this.oldPos = oldPos;
            this.newPos = newPos;
        }

        public override void Execute(StdSettings settings)
        {
            AllSettings allSettings = settings as AllSettings;
            ButtonInstance inst = allSettings.GetButtonInstance(id);
            inst.Where = newPos;
            // Called after Where is set, so the layout reads the updated position.
            Form1.Instance.LayoutControl.DragDropAssistant.ModelChanged();
        }

        public override StdSettings Undo(StdSettings settings)
        {
            AllSettings allSettings = settings as AllSettings;
            ButtonInstance inst = allSettings.GetButtonInstance(id);

            inst.Where = oldPos;
            Form1.Instance.LayoutControl.DragDropAssistant.ModelChanged();


            // Undo changes the settings in place and returns the same object it was given.
            return settings;
        }

        public override void NavigateToChange()
        {
            Form1.Instance.GotoLayout();
        }
    }
}
