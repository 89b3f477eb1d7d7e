// Stand-in for the WPF Toolkit's AutoCompleteBox, which NuGet does not serve here: a text box
// whose drop-down lists the items of ItemsSource that match the typed text under FilterMode.
// Only the members that the program uses are present.
using System.Collections;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace System.Windows.Controls
{
    /// <summary>
    /// How an item is matched against the typed text, case ignored.
    /// </summary>
    public enum AutoCompleteFilterMode { StartsWith, Contains }

    public class AutoCompleteBox : ContentControl
    {
        private readonly TextBox Box = new TextBox();
        private readonly ListBox Liste = new ListBox();
        private readonly Popup DropDown = new Popup { StaysOpen = false };
        private bool Choosing = false;

        public IEnumerable ItemsSource { get; set; }
        public AutoCompleteFilterMode FilterMode { get; set; } = AutoCompleteFilterMode.StartsWith;
        public object SelectedItem { get; private set; }
        public event SelectionChangedEventHandler SelectionChanged;

        public string Text
        {
            get { return Box.Text; }
            set { Box.Text = value; }
        }

        public AutoCompleteBox()
        {
            DropDown.PlacementTarget = Box;
            DropDown.Child = Liste;
            Box.TextChanged += (s, e) => Filter();
            Box.PreviewKeyDown += Box_PreviewKeyDown;
            Liste.PreviewMouseLeftButtonUp += (s, e) => Choose();
            Liste.PreviewKeyDown += (s, e) => { if (e.Key == Key.Enter) Choose(); };
            Content = new Grid { Children = { Box, DropDown } };
        }

        private void Filter()
        {
            if (Choosing || ItemsSource == null) return;
            string texte = Box.Text.ToLower();
            var items = ItemsSource.Cast<object>().Where(x => FilterMode == AutoCompleteFilterMode.Contains
                ? x.ToString().ToLower().Contains(texte)
                : x.ToString().ToLower().StartsWith(texte)).ToList();
            Liste.ItemsSource = items;
            DropDown.IsOpen = texte != "" && items.Count > 0;
        }

        private void Box_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!DropDown.IsOpen) return;
            if (e.Key == Key.Down && Liste.Items.Count > 0)
            {
                Liste.SelectedIndex = 0;
                ((UIElement)Liste.ItemContainerGenerator.ContainerFromIndex(0))?.Focus();
                e.Handled = true;
            }
            else if (e.Key == Key.Escape) DropDown.IsOpen = false;
        }

        /// <summary>
        /// The highlighted item becomes SelectedItem and Text, then SelectionChanged is raised.
        /// </summary>
        private void Choose()
        {
            if (Liste.SelectedItem == null) return;
            object ancien = SelectedItem;
            SelectedItem = Liste.SelectedItem;
            Choosing = true;
            Box.Text = SelectedItem.ToString();
            Choosing = false;
            DropDown.IsOpen = false;
            Box.Focus();
            Box.CaretIndex = Box.Text.Length;
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(Selector.SelectionChangedEvent,
                ancien == null ? new object[0] : new[] { ancien }, new[] { SelectedItem }));
        }
    }
}
