#region Using directives

using System;
using System.Windows.Forms;

#endregion

namespace DalvaLor.Misc.Utilities
{
   /// <summary>
   /// Useful dialog related methods
   /// </summary>
   public class DialogUtils
   {
      private DialogUtils() { }

      /// <summary>
      /// Opens the dialog, auto-hiding the one that had focus previously
      /// </summary>
      public static void ShowDialogHidingPrevious(Form previous, Form dialog)
      {
         previous.Visible = false;

         try {
            dialog.ShowDialog();
         }
         catch(Exception ex) {
            Except.Report(ex);
         }
         previous.Visible = true;
      }
   }
}
