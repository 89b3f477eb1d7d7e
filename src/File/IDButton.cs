using System.Windows.Controls;

namespace PrivaNix.File
{
    /// <summary>
    /// Button that carries an integer so one shared handler can tell which row was clicked.
    /// </summary>
    public class IDButton : Button
    {
        public int ID { get; set; }
    }
}
