/*
 * Plain data holder for shadow settings: auto-properties with no logic, validation or change
 * notification.
 */
using System.Windows.Media;

namespace DLReader.ViewModels.Converters {
  public class ShadowProperties {
    public double Opacity {
      get; set;
    }

    public Color Color {
      get; set;
    }

    public double Depth {
      get; set;
    }

    public double Radius {
      get; set;
    }
  }
}
