namespace DLReader.Logic
{
    /// <summary>
    /// Takes no arguments; handlers must re-read the list themselves.
    /// </summary>
    public delegate void VendorIdListChanged();

    /// <summary>
    /// One sign-in method of the vendor list: its method id and its display name.
    /// </summary>
    public class VendorInfo
    {
        public string Method { get; set; }
        public string Name { get; set; }
    }
}
