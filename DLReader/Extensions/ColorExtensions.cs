using System;
using System.Windows.Media;

namespace DLReader.Extensions
{
  public static class ColorExtensions
  {
    public static Color FromColorref(int colorref)
    {
      byte[] bytes = BitConverter.GetBytes(colorref);

      // On little-endian hosts the bytes come out low byte first, so 0x00FF8000 gives R 00, G 80,
      // B FF. The top byte is dropped.
      return Color.FromRgb(bytes[0],
                           bytes[1],
                           bytes[2]);
    }
  }
}
