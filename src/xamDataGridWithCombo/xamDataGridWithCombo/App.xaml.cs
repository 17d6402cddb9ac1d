using System.Windows;

namespace xamDataGridWithCombo
{
    public partial class App : Application
    {
    }
}
