/*
 * Lets the user paint weekly times on a grid of five days by eleven hours from 7h, with each hour
 * split into two half-hour toggles, and turns the result back into a Horaire. On load, each half
 * is set from Horaire.Open for its day, its hour and minute 15 or 45. Pressing a half toggles it
 * and stores its new state in SetTo. A drag with the left button held then gives that state to
 * every half it crosses. Validate_Click rebuilds Horaire as merged Creneau spans and sets Result
 * to OK, while any other close leaves Result at Cancel and Horaire unchanged.
 */
using PrivaNix.Data;
using PrivaNix.File;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace PrivaNix.Fenetre
{
    /// <summary>
    /// Logique d'interaction pour Creation_Horaire.xaml
    /// </summary>
    public partial class Creation_Horaire : System.Windows.Window
    {
        public MessageBoxResult Result = MessageBoxResult.Cancel;
        private PrivaNix.Data.Horaire horaire = new PrivaNix.Data.Horaire();
        /// <summary>
        /// Read at load to set the halves, so the caller assigns it before showing the window;
        /// Validate_Click replaces it with one built from the grid.
        /// </summary>
        internal Data.Horaire Horaire { get => horaire; set => horaire = value; }

        public Creation_Horaire()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Last half handled in the current press or drag, so repeated MouseMove events inside that
        /// half do nothing more.
        /// </summary>
        private ToggleRectangle over;
        private bool SetTo = false;

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Console.WriteLine(Horaire.ToString());
            CreateAllBackground();
        }

        private void CreateAllBackground()
        {
            // Cell ID is i * 11 + j for day i at hour 7 + j, so day 2 at 10h gives 25. Cells are
            // added in ID order, which Validate_Click relies on.
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 11; j++)
                {
                    Border border = new Border()
                    {
                        Background = new SolidColorBrush(Colors.LightGray),
                        BorderBrush = new SolidColorBrush(Colors.Gray),
                        BorderThickness = new Thickness(1),
                        Margin = new Thickness(-0.5)
                    };
                    border.SetValue(Grid.RowProperty, j + 1);
                    border.SetValue(Grid.ColumnProperty, i + 1);

                    IDGrid grid = new IDGrid() { ID = i * 11 + j };
                    grid.RowDefinitions.Add(new RowDefinition());
                    grid.RowDefinitions.Add(new RowDefinition());

                    // The top half covers H:00 to H:30 and the bottom half H:30 to H+1:00.
                    ToggleRectangle half1 = new ToggleRectangle(Horaire.Open((Jour)i, j + 7, 15));
                    half1.MouseDown += Rectangle_MouseDown;
                    half1.MouseDown += Rectangle_MouseUp;
                    half1.MouseMove += Rectangle_MouseOver;
                    half1.SetValue(Grid.RowProperty, 0);
                    grid.Children.Add(half1);

                    ToggleRectangle half2 = new ToggleRectangle(Horaire.Open((Jour)i, j + 7, 45));
                    half2.MouseDown += Rectangle_MouseDown;
                    half2.MouseDown += Rectangle_MouseUp;
                    half2.MouseMove += Rectangle_MouseOver;
                    half2.SetValue(Grid.RowProperty, 1);
                    grid.Children.Add(half2);

                    Rectangle separator = new Rectangle()
                    {
                        Fill = new SolidColorBrush(Colors.Gray),
                        Height = 1,
                        Margin = new Thickness(30, 0, 30, 0),
                        VerticalAlignment = VerticalAlignment.Center,
                    };
                    separator.SetValue(Grid.RowSpanProperty, 2);
                    grid.Children.Add(separator);

                    border.Child = grid;

                    TimeGrid.Children.Add(border);
                }
            }
        }

        private void Rectangle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ToggleRectangle toggleR = sender as ToggleRectangle;
            Console.WriteLine("Contact");

            if (over != toggleR)
            {
                toggleR.Toggle();
                SetTo = toggleR.Showed;
                over = toggleR;
            }

        }

        private void Rectangle_MouseUp(object sender, MouseButtonEventArgs e)
        {
            over = null;
        }

        /// <summary>
        /// While the left button is held, each newly entered half is set to SetTo rather than
        /// toggled, so a drag fills or clears a run whatever each half showed before.
        /// </summary>
        private void Rectangle_MouseOver(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                ToggleRectangle toggleR = sender as ToggleRectangle;

                if (over != toggleR)
                {
                    if (toggleR.Showed != SetTo) toggleR.Toggle();
                    over = toggleR;
                }
            }
            else over = null;
        }

        private void Return_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Walks the cells in ID order, keeping one open creneau while consecutive halves are shown
        /// and storing it when a hidden half or a new day ends the run. For day 0 with 9h fully
        /// shown and only the top of 10h shown: the cell 2 top opens 9:00-9:30, the cell 2 bottom
        /// extends it to 10:00, the cell 3 top extends it to 10:30, and the hidden cell 3 bottom
        /// stores 9:00-10:30.
        /// </summary>
        private void Validate_Click(object sender, RoutedEventArgs e)
        {
            Horaire = new PrivaNix.Data.Horaire();
            Creneau creneau = null;

            List<Border> borders = TimeGrid.Children.OfType<Border>().ToList();
            foreach (Border border in borders)
            {
                IDGrid grid = border.Child as IDGrid;
                List<ToggleRectangle> toggleRectangles = grid.Children.OfType<ToggleRectangle>().ToList();

                // A cell with ID % 11 == 0 starts a new day at 7h, so a run left open from the day
                // before is stored here and never spans two days.
                if (grid.ID % 11 == 0 && creneau != null)
                {
                    Console.WriteLine(creneau.ToString());
                    Horaire.Creneaux.Add(creneau);
                    creneau = null;
                }

                if (toggleRectangles[0].Showed && creneau != null)
                {
                    creneau.Mfin = 30;
                }
                if (toggleRectangles[0].Showed && creneau == null)
                {
                    creneau = new Creneau()
                    {
                        Jour = (Jour)((int)grid.ID / 11),
                        Hdebut = (int)(7 + grid.ID % 11),
                        Mdebut = 0,
                        Hfin = (int)(7 + grid.ID % 11),
                        Mfin = 30
                    };
                }
                if (!toggleRectangles[0].Showed && creneau != null)
                {
                    Console.WriteLine(creneau.ToString());
                    Horaire.Creneaux.Add(creneau);
                    creneau = null;
                }

                // Extension is tested before creation, so a run just opened by this bottom half is
                // not pushed one more hour.
                if (toggleRectangles[1].Showed && creneau != null)
                {
                    creneau.Hfin = creneau.Hfin + 1;
                    creneau.Mfin = 0;
                }
                if (toggleRectangles[1].Showed && creneau == null)
                {
                    creneau = new Creneau()
                    {
                        Jour = (Jour)((int)grid.ID / 11),
                        Hdebut = (int)(7 + grid.ID % 11),
                        Mdebut = 30,
                        Hfin = (int)(8 + grid.ID % 11),
                        Mfin = 0
                    };
                }
                if (!toggleRectangles[1].Showed && creneau != null)
                {
                    Console.WriteLine(creneau.ToString());
                    Horaire.Creneaux.Add(creneau);
                    creneau = null;
                }
            }

            // Stores a run still open after the last cell, which is 17h on the fifth day.
            if (creneau != null)
            {
                Console.WriteLine(creneau.ToString());
                Horaire.Creneaux.Add(creneau);
                creneau = null;
            }

            Result = MessageBoxResult.OK;
            Close();
        }

    }
}
