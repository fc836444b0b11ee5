/*
 * Markup extension giving the localized value for Key. Keys ending in _Image become an absolute
 * pack URI to the translated file name under Resources; other keys bind the target dependency
 * property to Localizer.Instance.Translations[key], so it updates when Translations changes.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;


namespace DLReader.Localization
{
  public class LocExtension : MarkupExtension
  {
    private const string IMAGE_SUFFIX = "_Image";
    private const string RESOURCES_PATH = "pack://application:,,,/Resources/";

    private string key;

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      if (key.EndsWith(IMAGE_SUFFIX))
      {
        //Constructs absolute path for localized Image resource.
        return new Uri(RESOURCES_PATH +
                       Localizer.Instance.Translations[key], UriKind.Absolute);
      }

      if (String.IsNullOrEmpty(key))
      {
        throw new InvalidOperationException("Loc XAML extension was used without Key property");
      }

      IProvideValueTarget pvt = (IProvideValueTarget)serviceProvider.GetService(typeof(IProvideValueTarget));
      // In templates and styles the target is a shared placeholder, not a real element; returning
      // the extension itself defers evaluation until the template is applied.
      if (pvt.TargetObject.GetType().FullName == "System.Windows.SharedDp")
      {
        return this;
      }

      DependencyObject depObj = pvt.TargetObject as DependencyObject;
      if (depObj == null)
      {
        throw new InvalidOperationException(
          "Loc XAML extension: target object isn't DependdencyObject");
      }

      DependencyProperty depProp = pvt.TargetProperty as DependencyProperty;
      if (depProp == null)
      {
        throw new InvalidOperationException(
          "Loc XAML extension: target property isn't DependencyProperty");
      }

      //create binding to translations dictionary based on our key
      String indexer = String.Format("Translations[{0}]", key);
      // Format gives a path such as Translations[title] for the key title, indexing into the
      // dictionary.
      Binding locBinding = new Binding(indexer)
                                        {
                                          Source = Localizer.Instance,
                                          Mode = BindingMode.TwoWay
                                        };
      BindingOperations.SetBinding(depObj, depProp, locBinding);
      
      // The binding has already pushed the translation into the property, so reading it back gives
      // the initial value.
      return depObj.GetValue(depProp);
    }

    public string Key
    {
      set
      {
        key = value;
      }
    }
  }
}
