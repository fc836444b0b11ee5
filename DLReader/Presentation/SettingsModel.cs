namespace DLReader.Presentation
{
    /// <summary>
    /// Represents settings model.
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlType("Settings")]
    public class SettingsModel
    {
        /// <summary>
        /// URL of a book store.
        /// </summary>
        public string BookStoreUrl;
    }
}
