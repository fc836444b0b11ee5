using System;
using System.Windows.Media;

namespace DLReader.Extensions
{
  public static class ColorExtensions
  {
    public static Color FromColorref(int colorref)
    {
      byte[] bytes = BitConverter.GetBytes(colorref);

      // On little-endian hosts the bytes come out low byte first, so 0x00FF8000 gives R FF, G 80,
      // B 00. The top byte is dropped.
      return Color.FromRgb(bytes[2],
                           bytes[1],
                           bytes[0]);
    }
  }
}
