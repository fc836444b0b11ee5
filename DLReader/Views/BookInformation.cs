using System.Windows.Controls;
using DLReader.Logic;

namespace DLReader.Views
{
    public partial class BookInformation : UserControl
    {
    }
}
