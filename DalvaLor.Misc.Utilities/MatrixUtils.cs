/*
 * Builds a new transformation matrix for a translation or a scale by applying that one step to the
 * identity matrix a new Matrix starts as.
 */
using System.Drawing.Drawing2D;

namespace DalvaLor.Misc.Utilities
{
	/// <summary>
	/// Makers of the common transformation matrices.
	/// </summary>
	public class MatrixUtils
	{
		/// <summary>
		/// The private constructor keeps the class from being instantiated; only its static makers
		/// are used.
		/// </summary>
		private MatrixUtils() { }

		public static Matrix Translation(float dx, float dy)
		{
			Matrix matrix = new Matrix();
			matrix.Translate(dx, dy);
			return matrix;
		}

		public static Matrix Scale(float sx, float sy)
		{
			Matrix matrix = new Matrix();
			matrix.Scale(sx, sy);
			return matrix;
		}
	}
}
