namespace DLReader.Logic
{
    /// <summary>
    /// Takes no arguments; handlers must re-read the list themselves.
    /// </summary>
    public delegate void VendorIdListChanged();
}
