/*
 * Lets the preset system save, apply and preview visual styles. MakePreset returns the global
 * style held in AllSettings. LoadPreset applies a stored style by executing a LoadStyleCommand,
 * and GetImage draws a sample of a style for the preset list.
 */
using System.Drawing;
using static DalvaLor.GUI.GenericControls.Controls.Presets;
using DalvaLor.Apps.ButtonIt.ProjectClasses;
using DalvaLor.Apps.ButtonIt.Commands;
using DalvaLor.Apps.ButtonIt.Styles;

namespace DalvaLor.Apps.ButtonIt.PresetsClasses
{
    public class StylePresetable : IPresetable, IGraphicPresetable
    {

        Form1 owner;

        public StylePresetable( Form1 owner )
        {
            this.owner = owner;   
        }


        public void LoadPreset( object obj , string name )
        {
            // The command gets both the current global style and the stored one. A preset object
            // that is not an IStyle reaches it as null.
            LoadStyleCommand loadStyleCommand = new LoadStyleCommand( AllSettings.Instance.Style , obj as IStyle );
            owner.App.ExecuteCommand( loadStyleCommand );
        }

        public object MakePreset()
        {
            return AllSettings.Instance.Style;
        }

        public string GetPresetTypeId()
        {
            return "style";
        }

        public Image GetImage( object obj )
        {
            IStyle style = obj as IStyle;
            // Draws the sample on a transparent background.
            return style.MakeSampleImage( false , Color.Transparent );
        }
    }
}
