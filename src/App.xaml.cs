using System.Windows;

namespace PrivaNix
{
    public partial class App : Application
    {

    }
}
