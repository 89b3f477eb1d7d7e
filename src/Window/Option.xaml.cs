/*
 * Edits the update-check preference of a UserSettings object through one checkbox, saving on OK or
 * Apply and closing on OK or Cancel.
 */
using System.Windows;
using System.Windows.Controls;
using PrivaNix.Properties;

namespace PrivaNix.Window
{
    /// <summary>
    /// Logique d'interaction pour Option.xaml
    /// </summary>
    public partial class Option : System.Windows.Window
    {
        /// <summary>
        /// The same instance the caller passed in, so saved changes are visible to the caller
        /// without copying back.
        /// </summary>
        public UserSettings stg;
        public Option(UserSettings _stg)
        {
            InitializeComponent();
            stg = _stg;

            UpdateComponent();
        }

        void UpdateComponent()
        {
            Properties_Update.IsChecked = stg.CheckForUpdate;
        }

        /// <summary>
        /// Copies the checkbox into stg and persists it; Cancel_Click skips this, but anything
        /// applied earlier stays saved.
        /// </summary>
        void SaveChange()
        {
            stg.CheckForUpdate = Properties_Update.IsChecked.Value;
            stg.Save();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            SaveChange();
            Close();
        }

        private void Apply_Click(object sender, RoutedEventArgs e)
        {
            SaveChange();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

    }
}
