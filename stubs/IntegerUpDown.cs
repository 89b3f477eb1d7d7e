// Stand-in for Xceed's IntegerUpDown (Extended.Wpf.Toolkit), which NuGet does not serve here:
// a box that edits a whole number, with buttons to step it, never below Minimum.
// Only the members that the program uses are present.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public class IntegerUpDown : ContentControl
    {
        private readonly TextBox Box = new TextBox();
        private int? valeur;
        private int minimum = int.MinValue;

        /// <summary>
        /// Null while the box is empty or holds no number.
        /// </summary>
        public int? Value
        {
            get { return valeur; }
            set
            {
                valeur = value < minimum ? minimum : value;
                Box.Text = valeur.ToString();
            }
        }

        public int Minimum
        {
            get { return minimum; }
            set { minimum = value; Value = valeur; }
        }

        public IntegerUpDown()
        {
            Button plus = new Button { Content = "+", Width = 20 };
            Button moins = new Button { Content = "-", Width = 20 };
            plus.Click += (s, e) => Value = (valeur ?? minimum) + 1;
            moins.Click += (s, e) => Value = (valeur ?? minimum) - 1;
            Box.TextChanged += (s, e) => valeur = int.TryParse(Box.Text, out int n) ? Math.Max(n, minimum) : (int?)null;
            Box.LostFocus += (s, e) => Box.Text = valeur.ToString();
            DockPanel.SetDock(plus, Dock.Right);
            DockPanel.SetDock(moins, Dock.Right);
            Content = new DockPanel { Children = { plus, moins, Box } };
        }
    }
}
