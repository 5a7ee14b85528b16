using System;
using DalvaLor.Interoperability;
using System.Drawing;
using DalvaLor.IO.IOUtils;
using System.Security;
using System.Windows.Forms;
using System.Diagnostics;

namespace DalvaLor.GUI.ScreenCapture
{
	/// <summary>
	/// Screenshot functions for the screen and for controls.
	/// </summary>
	public class ScreenCapture
	{
		/// <summary>
		/// Takes a screenshot of the entire screen
		/// </summary>
		/// <returns>Returns an image</returns>
		public static Bitmap CaptureScreen()
		{
            CaptureScreenClass.CheckInterrupt();
            return CaptureScreenClass.GetDesktopImage();
		}

		/// <summary>
		/// Takes a snapshot of the desired rectangle
		/// </summary>
		/// <param name="r">
		/// The rectangle of the screen to take a sceeenshot of
		/// </param>
		/// <returns>Returns an image</returns>
        public static Bitmap CaptureScreen(Rectangle r)
        {
            CaptureScreenClass.CheckInterrupt();
            return CaptureScreenClass.GetDesktopImage(r);
        }

		/// <summary>
		/// Captures the client area of the given control.
		/// <param name="c">
		/// The control to take a sceenshot of
		/// </param>
		/// <returns>Returns an image with the complete control in it.</returns>
		/// <remarks>The image returned is as big as you'd need to
		/// display the complete control</remarks>
		/// </summary>
        public static Bitmap Capture(Control c)
        {
            CaptureScreenClass.CheckInterrupt();        
            // Capture(c, r) calls CheckInterrupt again, so the check runs twice on this path.
            return (Capture(c, c.ClientRectangle));
        }

		/// <summary>
		/// Captures a region of the given control
		/// </summary>
		/// <param name="c">The control to screenshot</param>
		/// <param name="r">The rectangle to screenshot</param>
		/// <returns>Returns an image with a region of the given control</returns>
        public static Bitmap Capture(Control c, Rectangle r)
        {
            CaptureScreenClass.CheckInterrupt();
            Graphics g1;
            Bitmap bmp;
            Graphics g2;
            g1 = c.CreateGraphics();
            // The bitmap is as big as r, and BitBlt reads from r.Left and r.Top in client
            // coordinates, so only the area inside r is copied. The Graphics objects g1 and g2 are
            // not disposed here.
            bmp = new Bitmap(r.Width, r.Height, g1);
            g2 = Graphics.FromImage(bmp);
            IntPtr dc1 = g1.GetHdc();
            IntPtr dc2 = g2.GetHdc();
            // SRCCOPY
            Gdi32.BitBlt(dc2, 0, 0, r.Width, r.Height, dc1, r.Left, r.Top, 0x00CC0020);
            // Each HDC must be released before its Graphics is used again, since GDI+ blocks that
            // Graphics while the handle is out.
            g1.ReleaseHdc(dc1);
            g2.ReleaseHdc(dc2);
            return bmp;
        }
	}

	/// <summary>
	/// Helper class that copies images from the desktop
	/// </summary>
	public class CaptureScreenClass 
	{
        protected static IntPtr m_HBitmap;

        private static readonly Log log = new Log();

        /// <summary>
        /// Creates a Bitmap object containing an image of the given region of the desktop
        /// </summary>
        /// <returns>Bitmap object of desktop region</returns>
        public static Bitmap GetDesktopImage(Rectangle r)
        {
            // Locks the type because m_HBitmap is a shared static field; two captures running at
            // once would otherwise overwrite and delete each other's handle.
            lock (typeof(CaptureScreenClass))
            {
                CheckInterrupt();
                Bitmap bmpDesktop = null;

                // get a "device context" for the whole window
                // rather than just the client area
                IntPtr hDC = User32.GetDC(User32.GetDesktopWindow());

                // create a device context we can copy to
                IntPtr hMemDC = Gdi32.CreateCompatibleDC(hDC);

                // create a bitmap we can copy it to,
                // as big as the requested rectangle
				
                m_HBitmap = Gdi32.CreateCompatibleBitmap(hDC, r.Width, r.Height);

                // CreateCompatibleBitmap returns zero on failure, for example for a zero or
                // negative width or height; then no copy is made and null is returned, though the
                // DCs are still released.
                if (m_HBitmap != IntPtr.Zero)
                {
                    // select the bitmap object
                    IntPtr hOld = Gdi32.SelectObject(hMemDC, m_HBitmap);
					
                    // bitblt over (SRCCOPY)
                    Gdi32.BitBlt(hMemDC, 0, 0, r.Width, r.Height, hDC, r.X, r.Y, 0x00CC0020);
                    // restore selection
                    Gdi32.SelectObject(hMemDC, hOld);

                    // get a .NET image object for it
                    bmpDesktop = Bitmap.FromHbitmap(m_HBitmap);
					// The GDI bitmap is deleted just below, so the pixels are copied into a new
					// managed Bitmap with the requested size. The first Bitmap from FromHbitmap is
					// not disposed here.
					bmpDesktop = bmpDesktop.Clone(new Rectangle(0,0,r.Width,r.Height),bmpDesktop.PixelFormat);

                    // free up the Bitmap object
                    Gdi32.DeleteObject(m_HBitmap);
                }

                // clean up 
                Gdi32.DeleteDC(hMemDC);
                // The desktop DC must be released against the same window it was obtained from, so
                // GetDesktopWindow is called again here.
                User32.ReleaseDC(User32.GetDesktopWindow(), hDC);
                return bmpDesktop;
            }
        }


        /// <summary>
        /// Creates a Bitmap object containing an image of the entire desktop
        /// </summary>
        /// <returns>Bitmap object of desktop</returns>
        public static Bitmap GetDesktopImage()
        {
            CheckInterrupt();
            // SM_CXSCREEN and SM_CYSCREEN give the primary monitor's size, so other monitors are
            // not included in the full-desktop capture.
            return GetDesktopImage(new Rectangle(0,0,User32.GetSystemMetrics((int)SystemMetric.SM_CXSCREEN),User32.GetSystemMetrics((int)SystemMetric.SM_CYSCREEN)));            
        }

        /// <summary>
        /// Breaks into the debugger, or throws, when Ctrl+Alt is held down
        /// </summary>
        internal static void CheckInterrupt()
        {
            // Both modifiers must be held; Ctrl alone or Alt alone does not trigger the interrupt.
            if ((Control.ModifierKeys & (Keys.Alt)) == (Keys.Alt) && ((Control.ModifierKeys & (Keys.Control)) == (Keys.Control)))
            {
                log.Info("Interrupt");
                // With a debugger attached, capture continues after Break; otherwise the exception
                // aborts the capture.
                if (Debugger.IsAttached)
                    Debugger.Break();
                else
                    throw (new System.ApplicationException("You called?"));
            }
        }
	}

    /// <summary>
    /// Structure that defines the size (width and height) of an object.
    /// </summary>
    public struct SIZE
    {
        /// <summary>
        /// Specifies the width, in pixel units, as a 32-bit integer value.
        /// </summary>
        public int cx;

        /// <summary>
        /// Specifies the height, in pixel units, as a 32-bit integer value.
        /// </summary>
        public int cy;
    }
}
