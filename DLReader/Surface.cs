/*
 * Backs rendered pages with a WPF WriteableBitmap in Bgr32 format. UpdateSize rebuilds the bitmap
 * at the device-pixel size derived from the view's DPI. A renderer first calls CheckOut, which
 * copies a region into an unmanaged buffer and remembers that region's rect, stride and size. It
 * then calls CheckIn, which writes the buffer back into the same region, frees it and notifies the
 * view. Because the region is kept in shared fields, each CheckOut must be followed by its CheckIn
 * before the next CheckOut.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Runtime.InteropServices;

using DLReader.ViewModels;
using Dalrifen.BookEngine;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace DLReader
{
	public class Surface : ISurface
	{
		/// <summary>
		/// Bytes per Bgr32 pixel.
		/// </summary>
		private const int pixelSize = 4;
		
		private WriteableBitmap bitmap;

		private readonly BookReaderViewModel bookReaderView;

		int stride = 0;
		
		int size = 0;

		Int32Rect rect;

		internal Surface(BookReaderViewModel view)
		{
			bookReaderView = view;
		}

		internal BitmapSource Bitmap
		{
			get
			{
				return bitmap;
			}
		}
		
		/// <summary>
		/// Returns true whenever the integer width or height differs from the current one, even
		/// when the bitmap is set to null. Example: a width of 800 with actual DPI 144 and base DPI
		/// 96 gives Ceiling(800*144/96) = 1200 pixels. An empty size, or a zero adjusted dimension,
		/// leaves no bitmap.
		/// </summary>
		internal bool UpdateSize(Size size)
		{
			bool resultValue = false;

			bool available = !size.IsEmpty;
			double width = available ? size.Width : 0.0;
			double height = available ? size.Height : 0.0;

			if ((int)width != Width || (int)height != Height)
			{
				double actualDpiX = bookReaderView.ActualDpiX;
				double actualDpiY = bookReaderView.ActualDpiY;

				int adjustedWidth = (int)Math.Ceiling(width * actualDpiX / bookReaderView.BaseDpiX);
				int adjustedHeight = (int)Math.Ceiling(height * actualDpiY / bookReaderView.BaseDpiY);

				available = available && (adjustedWidth != 0) && (adjustedHeight != 0);
				bitmap = available ? new WriteableBitmap(adjustedWidth, adjustedHeight, actualDpiX, actualDpiY, PixelFormats.Bgr32, null) : null;
				resultValue = true;
			}

			return resultValue;
		}

		public int Height
		{
			get { return (bitmap != null) ? (int)bitmap.Height : 0; }
		}

		public int Width
		{
			get { return (bitmap != null) ? (int)bitmap.Width : 0; }
		}

		public PixelLayout PixelLayout
		{
			get { return PixelLayout.Bgrx;} // Bgr32
		}

		public void CheckIn(IntPtr buffer)
		{
			if (bitmap == null)
				return; // should not happen, but just to be sure

			// Uses the rect, size and stride stored by the last CheckOut.
			bitmap.WritePixels(rect, buffer, size, stride);

			// Frees the buffer that CheckOut allocated, so the caller must not use it after
			// CheckIn.
			Marshal.FreeHGlobal(buffer);

			bookReaderView.NotifySurfaceUpdate();
		}

		public IntPtr CheckOut(int leftPoint, int topPoint, int rightPoint, int bottomPoint, out int stride)
		{
			if (bitmap == null)
			{
				stride = 0; // should not happen, but just to be sure
				return IntPtr.Zero;
			}

			// Right and bottom are exclusive. Example: (0,0)-(100,50) gives a 100x50 region, a
			// stride of 400 bytes and a size of 20000 bytes.
			int regionWidth = rightPoint - leftPoint;
			int regionHeight = bottomPoint - topPoint;

			this.stride = regionWidth * pixelSize;
			size = this.stride * regionHeight;

			rect = new Int32Rect(leftPoint, topPoint, regionWidth, regionHeight);

			IntPtr buffer = Marshal.AllocHGlobal(size);
			stride = this.stride;

			bitmap.CopyPixels(rect, buffer, size, stride);

			return buffer;

		}		
	}
}
