/*
 * Holds application-wide options edited through a property grid: a list of symbol font names
 * seeded with five defaults, and a font-dialog flag kept in a static on BigFontDialog rather than
 * in the object. PostDeserialise restores the default list if deserialisation left it null.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DalvaLor.GUI.RadControls;
using static DalvaLor.GUI.RadControls.PropertyLayout;
using System.Xml.Serialization;
using DalvaLor.GUI.FontControls;
using DalvaLor.IO.SerializationUtils;
using DalvaLor.GUI.GenericControls;
using DalvaLor.Misc.Utilities;
using DalvaLor.Drawing.ImageUtils;

namespace DalvaLor.Apps.ButtonIt
{
	[Serializable]
    [Versionable]
    [PostDeserialise("PostDeserialise")]
	public class GlobalSettings
	{
        private EnclosedStringCollection symbolFonts = new EnclosedStringCollection();

        [ObjectFactory("StringCreator")]
        [DisplayName("Symbol Fonts")]
        public EnclosedStringCollection SymbolFonts
        {
            get
            {
                return symbolFonts;
            }
            set
            {
                symbolFonts = value;
            }
        }

        [DisplayName("Traditional Font Dialog")]
        public bool TraditionalFontDialog
        {
            get
            {
                // Reads and writes shared static state, so setting it on any instance affects
                // every font dialog at once.
                return BigFontDialog.TraditionalView;
            }
            set
            {
                BigFontDialog.TraditionalView = value;
            }
        }

        public GlobalSettings()
        {
            symbolFonts.AddRange(new string[]{"Webdings", "Wingdings", "Wingdings 2", "Wingdings 3", "Symbol"});
        }

        public void PostDeserialise()
        {
            // Only a null list is replaced; an empty deserialised list is kept as it is.
            if(symbolFonts == null)
            {
                symbolFonts = new EnclosedStringCollection();
                symbolFonts.AddRange(new string[]{"Webdings", "Wingdings", "Wingdings 2", "Wingdings 3", "Symbol"});
            }
        }

        /// <summary>
        /// Named in the ObjectFactory attribute on SymbolFonts; returns a fresh entry with empty
        /// text and ignores the maintainer argument.
        /// </summary>
        public object StringCreator(CollectionMaintainer maintainer)
        {
            return new EnclosedString("");
        }

	}
	

}
