// Stand-in for Xceed's ColorPicker (Extended.Wpf.Toolkit), which NuGet does not serve here:
// a drop-down of the named colours of System.Windows.Media.Colors.
// Only the members that the program uses are present.
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Xceed.Wpf.Toolkit
{
    public class ColorPicker : ComboBox
    {
        public ColorPicker()
        {
            foreach (PropertyInfo p in typeof(Colors).GetProperties(BindingFlags.Public | BindingFlags.Static))
            {
                Color c = (Color)p.GetValue(null);
                StackPanel sp = new StackPanel { Orientation = Orientation.Horizontal };
                sp.Children.Add(new Rectangle { Width = 14, Height = 14, Fill = new SolidColorBrush(c), Stroke = Brushes.Gray, Margin = new System.Windows.Thickness(0, 0, 5, 0) });
                sp.Children.Add(new TextBlock { Text = p.Name });
                Items.Add(new ComboBoxItem { Content = sp, Tag = c });
            }
        }

        /// <summary>
        /// Null when no colour is chosen; a colour that is not a named one selects nothing.
        /// </summary>
        public Color? SelectedColor
        {
            get { return (Color?)(SelectedItem as ComboBoxItem)?.Tag; }
            set { SelectedItem = Items.Cast<ComboBoxItem>().FirstOrDefault(i => (Color?)i.Tag == value); }
        }
    }
}
