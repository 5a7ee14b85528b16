/*
 * Connects variations to the preset system: saving looks up the variation selected in the owner's
 * combo box in the shared settings, and loading runs a command that installs the stored object
 * under the preset's name. The same selection supplies the suggested name for a new preset.
 */
using static DalvaLor.GUI.GenericControls.Controls.Presets;
using DalvaLor.Apps.ButtonIt.ProjectClasses;
using DalvaLor.Apps.ButtonIt.Commands;

namespace DalvaLor.Apps.ButtonIt.PresetsClasses
{
    public class VariationsPresetable : IPresetable , IAutoNamedPresetable
    {
        Form1 owner;

        public VariationsPresetable( Form1 owner )
        {
            this.owner = owner;
        }


        public void LoadPreset( object obj , string name )
        {
            // The preset name becomes the variation's name when loaded.
            LoadVariationCommand loadVariationCommand = new LoadVariationCommand( name , obj );

            owner.App.ExecuteCommand( loadVariationCommand );
        }

        public object MakePreset()
        {
            // With no variation selected there is nothing to save, so null is returned.
            if ( owner.VariationComboBox.SelectedItem == null ) return null;

            string variationName = owner.VariationComboBox.SelectedItem as string;

            return AllSettings.Instance.Variations[ variationName ];
        }

        public string GetPresetTypeId()
        {
            return "variation";
        }

        public string GetCurrentName()
        {
            // Null when nothing is selected or the selected item is not a string.
            return owner.VariationComboBox.SelectedItem as string;
        }
    }
}
