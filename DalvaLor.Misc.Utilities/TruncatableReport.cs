#region Using directives


#endregion

namespace DalvaLor.Misc.Utilities
{
   /// <summary>
   /// A small class designed to help store an arbitrary number of lines in memory, guranteed less than a certain amount
   /// </summary>
   public class TruncatableReport
   {
      string str;
      string truncateWith;
      int truncateAfter;
      int count = 0;

      public TruncatableReport(string initialStr, string truncateWith, int truncateAfter)
      {
         this.str = initialStr;
         this.truncateAfter = truncateAfter;
         this.truncateWith = truncateWith;
      }

      /// <summary>
      /// At most truncateAfter lines are kept, then truncateWith is appended once and later lines
      /// are dropped. With truncateAfter = 2, adding 4 lines keeps 2, adds the marker, and Count
      /// ends at 3.
      /// </summary>
      public void AddLine(string line)
      {
         if (count < truncateAfter)
         {
            this.str += line + "\n";
            count++;
         }
         else if (count == truncateAfter)
         {
            str += truncateWith;
            count++;
         }
      }

      /// <summary>
      /// Counts the marker as one, so Count is never more than truncateAfter + 1.
      /// </summary>
      public int Count { get { return count; } }

      public override string ToString()
      {
         return str;
      }
   }
}
