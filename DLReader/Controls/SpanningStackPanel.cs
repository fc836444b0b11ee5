/*
 * Stacks children top to bottom at full width: children with a set Height keep their measured
 * height, and the height left over is split equally among children whose Height is unset. Fixed
 * children are measured first because GetHeightForAuto sums their DesiredSize.
 */
using System.Windows;
using System.Windows.Controls;

namespace DLReader.Controls
{
  public class SpanningStackPanel : StackPanel
  {
    protected override Size MeasureOverride(Size constraint)
    {
      //measure manually specified height elements as before
      foreach (object child in Children)
      {
        var element = (FrameworkElement) child;
        // double.Equals treats NaN as equal to NaN, unlike ==, so this finds children with a set
        // Height.
        if (!element.Height.Equals(double.NaN))
        {
          element.Measure(new Size(constraint.Width, element.Height));
        }
      }

      //measure auto elements as part of height left
      double autoHeight = GetHeightForAuto(constraint.Height);
      foreach (object child in InternalChildren)
      {
        var element = (FrameworkElement) child;
        if (element.Height.Equals(double.NaN))
        {
          element.Measure(new Size(constraint.Width, autoHeight));
        }
      }
      return constraint;
    }

    protected override Size ArrangeOverride(Size arrangeSize)
    {
      //arrange elements
      double autoHeight = GetHeightForAuto(arrangeSize.Height);
      double top = 0;
      foreach (FrameworkElement child in Children)
      {
        double childHeight = child.Height.Equals(double.NaN)
                               ? autoHeight
                               : child.DesiredSize.Height;
        // Fixed children get their measured height, auto ones the equal share; top moves down by
        // each.
        child.Arrange(new Rect(0, top, arrangeSize.Width, childHeight));
        top += childHeight;
      }

      return arrangeSize;
    }

    private double GetHeightForAuto(double entireHeight)
    {
      //sum heights of the fixed-height items
      double sum = 0;
      foreach (object obj in Children)
      {
        var elem = (FrameworkElement) obj;
        if (!elem.Height.Equals(double.NaN))
        {
          sum += elem.DesiredSize.Height;
        }
      }

      //count auto-height items
      int children_count = 0;
      foreach (object obj in Children)
      {
        var elem = (FrameworkElement) obj;
        if (elem.Height.Equals(double.NaN))
        {
          children_count++;
        }
      }

      double autoElemsSumHeight = entireHeight - sum;

      // For example, with height 300, fixed children measured at 50 and 70, and two auto children,
      // each auto child gets (300-50-70)/2 = 90.
      return autoElemsSumHeight/children_count;
    }
  }
}
