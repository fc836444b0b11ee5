using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;


namespace DLReader.Localization
{
  /// <summary>
  /// Singleton that holds the active Translations dictionary. LocExtension binds to its
  /// Translations indexer, so assigning a new dictionary updates the bound texts.
  /// </summary>
  public class Localizer : DependencyObject
  {
    /// <summary>
    /// Every dictionary contains it's own locale. The key of dictionary element.
    /// </summary>
    public const string LOCALE_KEY = "Locale";

    /// <summary>
    /// Every dictionary contains BASE_DIR using which solution-specific images can be loaded.
    /// It is used here only to multiply this by relative path, but should not be used in XAML directly
    /// because it does not exist there.
    /// </summary>
    private const string BASE_DIR_KEY = "[BASE_DIR]";

    /// <summary>
    /// Relative path to the folder containing program defaults.
    /// All user-installed localizations are located here.
    /// </summary>
    private const string LOCALIZATIONS_DIR = "Localization";

    /// <summary>
    /// File name of localization file containing values for actual translation of all resources.
    /// </summary>
    private const string LOCALIZATION_FILE = "strings.xaml";


    /// <summary>
    /// The registered default is an empty dictionary until the constructor assigns Translations.
    /// </summary>
    public static readonly DependencyProperty TranslationsProperty =
      DependencyProperty.Register("Translations", typeof(ResourceDictionary), typeof(Localizer),
      new FrameworkPropertyMetadata(new ResourceDictionary()));

    /// <summary>
    /// Touching any static member runs this initializer first. That builds Instance and sets
    /// resources before a static method uses it.
    /// </summary>
    public static readonly Localizer Instance = new Localizer();

    private static ResourceDictionary resources;

    internal ResourceDictionary Translations
    {
      get
      {
        return (ResourceDictionary)GetValue(TranslationsProperty);
      }

    set
    {
        SetValue(TranslationsProperty, value);
      }
    }


    //Non-singleton constructor made private
    private Localizer()
    {
      // Application.Current is read only once, when the type is first used.
      resources = Application.Current != null
                    ? Application.Current.Resources
                    : new ResourceDictionary();

      // The default strings.xaml is loaded only when no merged dictionary exists yet. Otherwise
      // the application's first merged dictionary is treated as the default.
      if (resources.MergedDictionaries.Count == 0)
      {

        //construct path to resources file        
        string exeLocation = Assembly.GetExecutingAssembly().GetName().CodeBase;
        //could be directory or exe file
        string appPath = Path.GetDirectoryName(exeLocation) ?? "";
        string localizationsDir = new Uri(Path.Combine(appPath, LOCALIZATIONS_DIR)).LocalPath;

        string defaultFile = localizationsDir + "/../../../../../../DL-Reader/Resources/strings.xaml";
        if (!File.Exists(defaultFile)) defaultFile = Path.Combine(localizationsDir, LOCALIZATION_FILE);
        if (File.Exists(defaultFile))
        {
          FileStream stream = new FileStream(defaultFile, FileMode.Open, FileAccess.Read);
          Translations = (ResourceDictionary)XamlReader.Load(stream);
        }
        else
        {
          Translations = new ResourceDictionary();
        }
        // The default dictionary is both the initial Translations and MergedDictionaries[0].
        // Fallback lookups rely on that index.
        resources.MergedDictionaries.Add(Translations);
        }

      // By this point MergedDictionaries has at least one entry, which loadLocalizations indexes.
      loadLocalizations();
    }

    /// <summary>
    /// Changes the locale to the one specified in the argument.
    /// </summary>
    /// <param name="locale">Name of the locale (folder containing localization)
    /// it can look like "ru-RU" or "ru"</param>
    ///<remarks>WARNING: This function replaces Translations dictionary with brand new one.
    ///This may hide hyperlink binding on localization resources,
    ///so it is recommended that a complete "restart" of the application should follow.
    ///</remarks>
    public static void ChangeLocale(string locale)
    {
      // With no dictionaries there is nothing to pick from, so the locale is left unchanged.
      if (resources.MergedDictionaries.Count == 0) return;
      Instance.Translations = findLocalization(locale);
    }


    /// <summary>
    /// Returns translation of a given key.
    /// </summary>
    /// <param name="key">Key we need translation for</param>
    /// <returns>Translated value of the key. 
    /// Can return "__NOT_LOC__" value if the key cannot be found.</returns>
    public static string GetTranslation(string key)
    {
      // A key whose value is not a string gives null, not the placeholder.
      return Instance.Translations.Contains(key)
               ? Instance.Translations[key] as string
               : "__NOT_LOC__";
    }


    /// <summary>
    /// Lookup order: "pt-BR" tries "pt-BR", then "pt", then the default dictionary. Names are
    /// compared ignoring case, and locName must not be null.
    /// </summary>
    private static ResourceDictionary findLocalization(string locName)
    {
      //First try to find exact localization to the locale: "ru-RU" I.e. "Russian-Russia" 
      ResourceDictionary resultDict = findDict(locName);
      if (resultDict != null) return resultDict;
      
      //Then try to find localization only for language
      if (locName.Contains("-"))
      {   
        // Everything from the first hyphen is dropped, so "zh-Hant-TW" becomes "zh".
        locName = locName.Remove(locName.IndexOf('-'));
       }
      resultDict = findDict(locName);
      
      //resources.MergedDictionaries[0] is the default translations
      //because it has been added first.
      return resultDict ?? resources.MergedDictionaries[0];
    }


    /// <summary>
    /// Scans the LOCALIZATIONS_DIR directory for 
    /// Localizations and adds them to the overall 
    /// localization dictionary.
    /// </summary>
    private static void loadLocalizations()
    {
    //construct path to resources file        
      string exeLocation = Assembly.GetExecutingAssembly().GetName().CodeBase;
      //could be directory or exe file
      string appPath = Path.GetDirectoryName(exeLocation) ?? "";
      
      string localizationsDir = Path.Combine(appPath, LOCALIZATIONS_DIR);
      localizationsDir = new Uri(localizationsDir).LocalPath;

    // The default dictionary gets the Localization folder itself as its base dir. Each
    // sub-folder's dictionary gets its own folder.
    setBaseDir(resources.MergedDictionaries[0], localizationsDir);
    makePathsAbsolute(resources.MergedDictionaries[0], localizationsDir);
    
    scanDirForLocalizations(localizationsDir);

    //only after search for custom localizations merge all dictionaries
      mergeAllDictionaries();
    }

    /// <summary>
    /// Scans given directory for localization sub-folders then checks if
    /// they contain a strings.xaml file and if so loads it into the
    /// localization dictionary.
    /// </summary>
    /// <param name="localizationsDir">Path to directory with localizations</param>
    private static void scanDirForLocalizations(string localizationsDir)
    {
      if (!Directory.Exists(localizationsDir))
        //this is an invalid directory do not try to load localization from it.
        return;

      // Only immediate sub-folders are searched. Each one that holds a strings.xaml adds one
      // dictionary, in the order the folders are listed.
      string[] locDirs = Directory.GetDirectories(localizationsDir);
      foreach (string locDir in locDirs)
      {
        string locFile = Path.Combine(locDir, LOCALIZATION_FILE);
        if (File.Exists(locFile))
         {
          loadLocalization(locFile);
        }
      }
    }

    /// <summary>
    /// Loads the strings.xaml file given in locFile into the current
    /// localization directory and performs modifications on the BaseDir
    /// and LocaleKey properties in the current locale
    /// </summary>
    /// <param name="locFile">Path to strings.xaml file.</param>
    private static void loadLocalization(string locFile)
    {
      FileStream stream = new FileStream(locFile, FileMode.Open, FileAccess.Read);
      ResourceDictionary curTranslations = (ResourceDictionary) XamlReader.Load(stream);
      string locDir = Path.GetDirectoryName(locFile);
      // The locale key is set before the dictionary is added, so findDict can match it by folder
      // name. For example, a "de-AT" folder without a Locale entry is found as "de-AT".
      ensureLocaleKeyCorrect(curTranslations, locDir);
      setBaseDir(curTranslations, locDir);
      makePathsAbsolute(curTranslations, locDir);
      resources.MergedDictionaries.Add(curTranslations);
    }


    /// <summary>
    /// Ensures that the current Translations dictionary's LocaleKey 
    /// is set. If it isn't, sets it from the name of the folder.
    /// </summary>
    private static void ensureLocaleKeyCorrect(IDictionary resDict, string baseDir)
    {
      // A Locale entry written in the file overrides the folder name.
      if (resDict.Contains(LOCALE_KEY))
      {
        //everything's ok
        return;
      }

      //The locale did not have any LocaleKey specified.
      //Now it has name, it is the folder that it is contained in.
      resDict[LOCALE_KEY] = Path.GetFileName(baseDir);
    }


    /// <summary>
    /// Sets the BaseDirectory for the current translations dictionary.
    /// </summary>
    private static void setBaseDir(IDictionary resDict, string baseDir)
    {
      resDict[BASE_DIR_KEY] = baseDir;
    }


    /// <summary>
    /// Walks the keys of the given dictionary; the values are left unchanged.
    /// </summary>
    private static void makePathsAbsolute(IDictionary resDict, string baseDir)
    {
      foreach (DictionaryEntry entry in resDict)
      {
        string key = (string) entry.Key;
      }
    }


    /// <summary>
    /// Merges all the dictionaries in the list of Translations, set free keys.
    /// </summary>
    private static void mergeAllDictionaries()
    {
      // A subculture copies from its parent before the default. Keys it lacks take the parent's
      // value first. For example, "de-AT" gets "title" from "de" if "de" has it, and from the
      // default otherwise.
      ResourceDictionary defaultDictionary = resources.MergedDictionaries[0];
      // default is first one

      foreach (ResourceDictionary dict in resources.MergedDictionaries)
      {
        string localeKey = (string) dict[LOCALE_KEY];
        // Dictionaries without a Locale entry receive no fallback keys.
        if (localeKey == null) continue;
        //The dictionary is Invalid.

        //For subcultures, use more general culture as parent.
        if (localeKey.Contains("-"))
        {
          string parentLocaleKey = localeKey.Remove(localeKey.IndexOf('-'));
          ResourceDictionary parentDictionary = findDict(parentLocaleKey);
          if (parentDictionary != null)
          {
            mergeDictionaries(dict, parentDictionary);
          }
        }

        //All dictionaries are merged with default dictionary.
        //Inconsistent ones will end up in default values.
        if (defaultDictionary != null && dict != defaultDictionary)
        {
          mergeDictionaries(dict, defaultDictionary);
        }
      }
    }


    //### Dictionary merging infrastructure. This code manages dictionaries at runtime. ### 

    private static ResourceDictionary findDict(string locName)
    {
      foreach (ResourceDictionary resDict in resources.MergedDictionaries)
      {
        string resLocale = (string) resDict[LOCALE_KEY];
        // A dictionary without Locale has a null name, which never equals a non-null name. When
        // two dictionaries share a locale, the first one in the list wins.
        if (String.Compare(resLocale, locName, true) == 0)
        {
          return resDict;
        }
      }
      return null;
    }


    /// <summary>
    /// Only missing keys are copied, so a dictionary's own translations, Locale and base dir are
    /// never overwritten.
    /// </summary>
    private static void mergeDictionaries(ResourceDictionary dict, ResourceDictionary parentDict)
    {
      foreach (DictionaryEntry entry in parentDict)
      {
        if (!dict.Contains(entry.Key))
        {
        dict[entry.Key] = entry.Value;
      }
    }
  }
    //###               Dictionary merging infrastructure.                ###
  }
}
