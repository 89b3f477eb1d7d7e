/*
 * Subclasses WPF controls so each can carry extra data for the windows that use it. Buttons, grids
 * and text boxes expose an integer ID as a dependency property with a default of 0. Tree-view
 * items each hold a Fiche_Eleve, Fiche_Club or Fiche_Sortie object in a plain field, and a
 * list-view item stores a ColonneExcel value. A text box also carries a Payment. ToggleRectangle
 * is a grid holding one rectangle that Toggle switches between light green and transparent. The
 * types share no state.
 */
using PrivaNix.Data;
using PrivaNix.Fenetre;
using System.Windows;
using System.Windows.Controls;

namespace PrivaNix.File
{
    public class IDButton : Button
    {
        public int ID
        {
            get { return (int)GetValue(IDProperty); }
            set { SetValue(IDProperty, value); }
        }

        /// <summary>
        /// The registered name "IDList" differs from the property name, so XAML bindings must use
        /// "IDList" rather than "ID".
        /// </summary>
        public static readonly DependencyProperty IDProperty = DependencyProperty.Register("IDList", typeof(int), typeof(IDButton), new UIPropertyMetadata(0));
    }

    /* TreeViewItem Specialisé */

    public class TVIEleve : TreeViewItem
    {
        /// <summary>
        /// This is a plain field rather than a dependency property, so it cannot be the target of a
        /// XAML binding.
        /// </summary>
        Fiche_Eleve fiche_Eleve;
        internal Fiche_Eleve Fiche_Eleve
        {
            get => fiche_Eleve;
            set => fiche_Eleve = value;
        }
    }

    public class TVIClub : TreeViewItem
    {
        Fiche_Club fiche_Club;
        internal Fiche_Club Fiche_Club
        {
            get => fiche_Club;
            set => fiche_Club = value;
        }
    }

    public class TVISortie : TreeViewItem
    {
        Fiche_Sortie fiche_Sortie;
        internal Fiche_Sortie Fiche_Sortie
        {
            get => fiche_Sortie;
            set => fiche_Sortie = value;
        }
    }

    /* Grid des fiches */
    public class IDGrid : Grid
    {
        public int ID
        {
            get { return (int)GetValue(IDProperty); }
            set { SetValue(IDProperty, value); }
        }
        /// <summary>
        /// The property is registered as "IDGrid" with owner IDButton, so bindings must use that
        /// registered name rather than "ID".
        /// </summary>
        public static readonly DependencyProperty IDProperty = DependencyProperty.Register("IDGrid", typeof(int), typeof(IDButton), new UIPropertyMetadata(0));
    }

    /* Rectangles à check */

    /// <summary>
    /// Grid ID pour rectangle a check qui ce met a jour automatiquement
    /// </summary>
    public class ToggleRectangle : Grid
    {
        // Rectangle
        public System.Windows.Shapes.Rectangle content;

        // Vue ou non
        public bool Showed = false;

        /// <summary>
        /// Constructeur du Toggle Rectangle
        /// </summary>
        /// <param name="showed">Si TRUE: L'objet est check</param>
        public ToggleRectangle(bool showed = false)
        {
            // The flag is stored inverted because Toggle flips it back. For showed = true, Showed
            // becomes false, Toggle fills the rectangle light green and sets Showed to true, so
            // after construction Showed equals the argument.
            Showed = !showed;

            // Creation
            content = new System.Windows.Shapes.Rectangle
            {
                Margin = new System.Windows.Thickness(0),
            };

            Toggle();
            Children.Add(content);
        }

        // Switch vert ou transparent
        public void Toggle()
        {
            // Showed true means the rectangle is currently green, so it turns transparent. The
            // flag is flipped after the fill so that it keeps matching the colour.
            if (Showed)
                content.Fill = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            else
                content.Fill = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LightGreen);
            Showed = !Showed;
        }

        /// <summary>
        /// Check is separate from Showed, and Toggle does not change it.
        /// </summary>
        public bool Check
        {
            get { return (bool)GetValue(IDProperty); }
            set { SetValue(IDProperty, value); }
        }
        public static readonly DependencyProperty IDProperty = DependencyProperty.Register("CheckRectangle", typeof(bool), typeof(IDButton), new UIPropertyMetadata(false));
    }

    /// <summary>
    /// Représantation d'un ColonneExcel sous ListView
    /// </summary>
    public class ColonneExcelLVI : ListViewItem
    {
        public ColonneExcel ColonneType
        {
            get { return (ColonneExcel)GetValue(ColonneTypeProperty); }
            // The value is stored as an int, which is why the property is registered with type int
            // and default 0. The getter casts it back to ColonneExcel.
            set { SetValue(ColonneTypeProperty, (int)value); }
        }
        public static readonly DependencyProperty ColonneTypeProperty = DependencyProperty.Register("TypeColonne", typeof(int), typeof(IDButton), new UIPropertyMetadata(0));
    }

    /// <summary>
    /// Contien le Paiment
    /// </summary>
    public class TextBoxPayment : TextBox
    {
        public int ID
        {
            get { return (int)GetValue(IDProperty); }
            set { SetValue(IDProperty, value); }
        }

        public Payment payment
        {
            get { return (Payment)GetValue(PaymentProperty); }
            set { SetValue(PaymentProperty, value); }
        }

        /// <summary>
        /// This uses the same registered name as IDButton's property, but its owner is
        /// TextBoxPayment, so the two registrations coexist.
        /// </summary>
        public static readonly DependencyProperty IDProperty = DependencyProperty.Register("IDList", typeof(int), typeof(TextBoxPayment), new UIPropertyMetadata(0));
        public static readonly DependencyProperty PaymentProperty = DependencyProperty.Register("PaymentList", typeof(Payment), typeof(TextBoxPayment), new UIPropertyMetadata(default(Payment)));
    }
}
