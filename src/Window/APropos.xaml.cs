/*
 * About window that shows the build name and opens clicked links outside the window.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace PrivaNix.Window
{
    /// <summary>
    /// Logique d'interaction pour APropos.xaml
    /// </summary>
    public partial class APropos : System.Windows.Window
    {
        public string Version = "1.0";
        public int Year = 2018;

        public APropos()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Not called by the constructor: set Version and Year first, then call this; a Version of
        /// 1.0 gives text starting "PrivaNix V1.0 (".
        /// </summary>
        public void Reassigne()
        {
            Build_Name.Text = "PrivaNix V" + Version + $" ({Year}).";
        }

        /// <summary>
        /// Hands the link's absolute URI to Process.Start and marks the event handled so the
        /// hyperlink does not navigate inside the window.
        /// </summary>
        private void OnNavigate(object sender, RequestNavigateEventArgs e)
        {
            System.Diagnostics.Process.Start(e.Uri.AbsoluteUri);
            e.Handled = true;
        }
    }
}
