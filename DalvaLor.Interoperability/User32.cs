using System;
using System.Runtime.InteropServices;

namespace DalvaLor.Interoperability
{
	/// <summary>
	/// Declarations of the user32.dll calls that screen capture makes (Windows only).
	/// </summary>
	public class User32
	{
		[DllImport("user32.dll")]
		public static extern IntPtr GetDC(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern IntPtr GetDesktopWindow();

		[DllImport("user32.dll")]
		public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

		[DllImport("user32.dll")]
		public static extern int GetSystemMetrics(int index);
	}

	/// <summary>
	/// Declarations of the gdi32.dll calls that screen capture makes (Windows only).
	/// </summary>
	public class Gdi32
	{
		[DllImport("gdi32.dll")]
		public static extern bool BitBlt(IntPtr hdcDest, int x, int y, int width, int height, IntPtr hdcSrc, int xSrc, int ySrc, int rop);

		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateCompatibleDC(IntPtr hDC);

		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateCompatibleBitmap(IntPtr hDC, int width, int height);

		[DllImport("gdi32.dll")]
		public static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);

		[DllImport("gdi32.dll")]
		public static extern bool DeleteObject(IntPtr hObject);

		[DllImport("gdi32.dll")]
		public static extern bool DeleteDC(IntPtr hDC);
	}

	/// <summary>
	/// The GetSystemMetrics indices used.
	/// </summary>
	public enum SystemMetric
	{
		SM_CXSCREEN = 0,
		SM_CYSCREEN = 1
	}
}
