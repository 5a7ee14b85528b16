/*
 * Connects the preset system to the main form for button presets. MakePreset returns the current
 * group's button collection, and the id "buttons" tags that preset kind. LoadPreset adds copies of
 * the stored specs to the current group through commands wrapped in one atomic command, with
 * preview updates suspended while it runs.
 */
using static DalvaLor.GUI.GenericControls.Controls.Presets;
using DalvaLor.Apps.ButtonIt.ProjectClasses;
using System.Windows.Forms;
using DalvaLor.Apps.ButtonIt.Commands;
using DalvaLor.Frameworks.ApplicationLib;
using DalvaLor.Apps.ButtonIt.Styles;
using DalvaLor.GUI.GenericControls.Controls;
using DalvaLor.Misc.Utilities;

namespace DalvaLor.Apps.ButtonIt.PresetsClasses
{
    public class ButtonsPresetable : IPresetable
    {
        Form1 owner;

        public ButtonsPresetable( Form1 owner )
        {
            this.owner = owner;
        }


        public void LoadPreset(object obj , string name )
        {
            owner.SuspendUpdatePreview( true );

            ButtonSpecCollection buttons = obj as ButtonSpecCollection;

            // Starts as No, so an empty group gets the preset buttons appended with no prompt.
            DialogResult r = DialogResult.No;

            if ( owner.CurrentGroup.Buttons.Count > 0 )
            {
                r = MessageBox.Show( "Would you like to replace the buttons in your current group?" , "Load buttons" , MessageBoxButtons.YesNoCancel );
            }

            if ( r != DialogResult.Cancel )
            {
                owner.App.BeginAtomicCommand( "Load presets" );

                // On Yes, the group is cleared inside the same atomic command before the preset
                // buttons are added. On No, the existing buttons stay and the new ones are
                // appended.
                if ( r == DialogResult.Yes )
                {
                    ClearGroupCommand clearCommand = new ClearGroupCommand( owner.CurrentGroup.Name );
                    owner.App.ExecuteCommand( clearCommand );
                }

                foreach ( ButtonSpec spec in buttons )
                {
                    // Each stored spec is copied, moved to the current group and given a new id
                    // with NextId before it is added, so the preset's own objects are never added
                    // to the group.
                    ButtonSpec newSpec = ObjUtils.DeepCopy( spec ) as ButtonSpec;
                    newSpec.Group = owner.CurrentGroup;
                    newSpec.NextId();
                    AddButtonCommand command = new AddButtonCommand( newSpec );
                    owner.App.ExecuteCommand( command );
                }

                owner.App.EndAtomicCommand();
            }

            owner.SuspendUpdatePreview( false );
        }


        public object MakePreset()
        {
            return owner.CurrentGroup.Buttons;
        }

        public string GetPresetTypeId()
        {
            return "buttons";
        }
    }
}
