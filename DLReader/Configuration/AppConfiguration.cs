/*
 * Keeps the reader's user settings in the current user's registry hive, under a key built from the
 * product name, through an IConfiguration backed by RegistryConfiguration. Each property pairs a
 * value-name constant with a default, which its getter passes as the fallback to GetParameter.
 * Booleans are stored as 1/0 integers, enums as their int values, the font size as an int, and the
 * sync date as culture-formatted text. The constructor must run first and also overwrites the
 * stored single-vendor flag from a localized text entry.
 */
using System;
using Microsoft.Win32;
using DLReader.Configuration;
using DLReader.Localization;
using DLReader.Presentation;
using DLReader.Presentation.Interfaces;

namespace DLReader.Configuration
{
    internal class AppConfiguration : IAppConfiguration
    {
        private readonly IConfiguration configuration;

        /// <summary>
        /// A null or empty productName throws ArgumentException. Otherwise the name is placed in
        /// SOFTWARE\{0} under HKEY_CURRENT_USER, so "Reader" becomes SOFTWARE\Reader.
        /// </summary>
        public AppConfiguration(string productName)
        {
            if (string.IsNullOrEmpty(productName))
            {
                throw new ArgumentException("Product name must be specified.");
            }

            string registryKeyName = string.Format(@"SOFTWARE\{0}", productName);
            configuration = new RegistryConfiguration(Registry.CurrentUser, registryKeyName);

            // The translation is compared with Boolean.TrueString ("True") by case-sensitive
            // string equality, so "true" gives false. The result is written through the setter,
            // replacing any stored value each time the class is built.
            string useSingleVendor = Localizer.GetTranslation("is_single_vendor");
            UseSingleVendor = (useSingleVendor == Boolean.TrueString);
        }

        /// <summary>
        /// Passes straight to the configuration's RemoveAllParameters, so what gets cleared is
        /// decided there.
        /// </summary>
        public void RemoveAll()
        {
            configuration.RemoveAllParameters();
        }

        private const string BackgroundColorName = "BackgroundColor";
        private const string HighlightColorName = "HighlightColor";
        private const string MarginName = "Margin";
        private const string BookSortPropertyName = "BookSortProperty";
        private const string ShowLibraryPaneName = "ShowLibraryPane";
        private const string LibraryViewTypeName = "LibraryViewType";
        private const string BookFitTypeName = "BookFitType";
        private const string BookFontSizeName = "BookFontSize";
        private const string BookStoreUrlName = "BookStoreUrl";
        private const string LastSyncDateName = "LastSyncDate";
        private const string MaxLogSeverityName = "MaxLogSeverity";
        private const string EulaAcceptedName = "EulaAccepted";
        private const string UseSingleVendorName = "UseSingleVendor";

        /// <summary>
        /// Used only as fallback arguments in the getters; none of the setters store these values.
        /// </summary>
        private string BookStoreUrlDefault = "http://demo.galvovio.example/opac/#indice";
        private const int BackgroundColorDefault = 0xDFEEF9;
        private const int HighlightColorDefault = 0xFF99CC;
        private const int MarginDefault = 10;
        private const BookSortProperty BookSortPropertyDefault = BookSortProperty.Author;
        private const LibraryViewType LibraryViewTypeDefault = LibraryViewType.List;
        private const FitTypes BookFitTypeDefault = FitTypes.OnePage;
        private const double BookFontSizeDefault = 12.0;
        private const int ShowLibraryPaneDefault = 1;
        /// <summary>
        /// Formatted with the current culture when the type is initialized, in the same format that
        /// the LastSyncDate setter writes.
        /// </summary>
        private static readonly string LastSyncDateDefault = new DateTime(1971, 1, 1).ToString();
        private static readonly string MaxLogSeverityDefault = string.Empty;
        private const int EulaAcceptedDefault = 1;
        private const int UseSingleVendorDefault = 0;

        public int BackgroundColor
        {
            get { return configuration.GetParameter<int>(BackgroundColorName, BackgroundColorDefault); }
            set { configuration.SetParameter(BackgroundColorName, value); }
        }

        public int HighlightColor
        {
            get { return configuration.GetParameter<int>(HighlightColorName, HighlightColorDefault); }
            set { configuration.SetParameter(HighlightColorName, value); }
        }

        public BookSortProperty BookSortProperty
        {
            get { return GetEnumParameter<BookSortProperty>(BookSortPropertyName, BookSortPropertyDefault); }
            // Enums are written as their int value, and GetEnumParameter checks that value again
            // when it is read back.
            set { configuration.SetParameter(BookSortPropertyName, (int)value); }
        }

        public LibraryViewType LibraryViewType
        {
            get { return GetEnumParameter<LibraryViewType>(LibraryViewTypeName, LibraryViewTypeDefault); }
            set { configuration.SetParameter(LibraryViewTypeName, (int)value); }
        }

        public FitTypes BookFitType
        {
            get { return GetEnumParameter<FitTypes>(BookFitTypeName, BookFitTypeDefault); }
            set { configuration.SetParameter(BookFitTypeName, (int)value); }
        }

        public double BookFontSize
        {
            // The value round-trips as an integer: setting 12.7 truncates to 12, and the getter
            // then returns 12.0.
            get { return configuration.GetParameter<int>(BookFontSizeName, (int)BookFontSizeDefault); }
            set { configuration.SetParameter(BookFontSizeName, (int)value); }
        }

        public int Margin
        {
            get { return configuration.GetParameter<int>(MarginName, MarginDefault); }
            set { configuration.SetParameter(MarginName, value); }
        }

        public bool ShowLibraryPane
        {
            // Only a stored 1 reads as true; 0, 2 or any other number reads as false.
            get { return configuration.GetParameter<int>(ShowLibraryPaneName, ShowLibraryPaneDefault) == 1; }
            set { configuration.SetParameter(ShowLibraryPaneName, value ? 1 : 0); }
        }

        public string BookStoreUrl
        {
            get { return configuration.GetParameter<string>(BookStoreUrlName, BookStoreUrlDefault); }
            set { configuration.SetParameter(BookStoreUrlName, value); }
        }

        public DateTime LastSyncDate
        {
            get
            {
                DateTime res;
                // TryParse uses the current culture, as the setter's ToString does. If parsing
                // fails, the return value is ignored and res holds DateTime.MinValue.
                DateTime.TryParse(configuration.GetParameter<string>(LastSyncDateName, AppConfiguration.LastSyncDateDefault), out res);
                return res;
            }
            set { configuration.SetParameter(LastSyncDateName, value.ToString()); }
        }

        public string MaxLogSeverity
        {
            get { return configuration.GetParameter<string>(MaxLogSeverityName, AppConfiguration.MaxLogSeverityDefault); }
            set { configuration.SetParameter(MaxLogSeverityName, value); }
        }

        public bool EulaAccepted
        {
            get { return configuration.GetParameter<int>(EulaAcceptedName, EulaAcceptedDefault) == 1; }
            set { configuration.SetParameter(EulaAcceptedName, value ? 1 : 0); }
        }

        public bool UseSingleVendor
        {
            get { return configuration.GetParameter<int>(UseSingleVendorName, UseSingleVendorDefault) == 1; }
            set { configuration.SetParameter(UseSingleVendorName, value ? 1 : 0); }
        }

        /// <summary>
        /// Reads the raw stored value as an object and returns it only when Enum.IsDefined finds it
        /// among TValue's members. For example, a stored 99 that matches no member gives
        /// defaultValue instead. defaultValue must be a boxed TValue for the final cast to succeed.
        /// </summary>
        private TValue GetEnumParameter<TValue>(string parameterName, object defaultValue)
        {
            object objValue = configuration.GetParameter<object>(parameterName, defaultValue);
            return Enum.IsDefined(typeof(TValue), objValue) ? (TValue)objValue : (TValue)defaultValue;
        }
    }
}
