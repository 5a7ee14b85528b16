/*
 * Reports which modifier keys are held by reading Control.ModifierKeys on each property access,
 * with no event tracking.
 */
using System.Windows.Forms;
using DalvaLor.IO.SerializationUtils;

namespace DalvaLor.Misc.Utilities
{
    public class KeyboardUtils
    {
        private static bool KeysHeld(Keys keys)
        {
            // Every bit in keys must be set, so other modifiers held at the same time still count
            // as a match.
            return (Control.ModifierKeys & keys) == keys;
        }

        public static bool ShiftHeld
        {
            get { return KeysHeld(Keys.Shift); }
        }
        public static bool CtrlHeld
        {
            get { return KeysHeld(Keys.Control); }
        }
        public static bool AltHeld
        {
            get { return KeysHeld(Keys.Alt); }
        }
        public static bool CtrlAltHeld
        {
            get { return AltHeld && CtrlHeld; }
        }
    }
}
