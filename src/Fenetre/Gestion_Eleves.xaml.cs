/*
 * Student management window: lists every student from DataBase in a tree, shows the chosen
 * student's details, photo, clubs and outings, and lets the user edit, add, delete and enrol
 * students. On load it fills EleveListe and the search suggestions from DataBase.Liste_Eleve, then
 * SortEleveList rebuilds the tree, fills ListeTVI and selects the first student. Selecting a
 * student tree item sets Selected, which every edit, delete and enrolment handler works on. Each
 * change to DataBase is followed by SaveDataBase and, where the students changed, by GetEleveList
 * then SortEleveList, in that order, so the tree is built from the updated list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PrivaNix.Data;
using PrivaNix.File;
using MessageBox = System.Windows.MessageBox;
using System.IO;
using System.Reflection;
using System.Globalization;

namespace PrivaNix.Fenetre
{
    public partial class Gestion_Eleves : System.Windows.Window
    {
        /// <summary>
        /// School year label as "start-end"; getActualYear replaces this initial value when the
        /// window loads.
        /// </summary>
        private string actualyear = "2018-2019";
        /// <summary>
        /// Working copy of the database's students, sorted in place by SortEleveList according to
        /// sorttype.
        /// </summary>
        private List<Fiche_Eleve> EleveListe = new List<Fiche_Eleve>();
        /// <summary>
        /// Maps each student's full name to its tree item, so search and re-selection after a save
        /// can find items by name; keys are the same strings offered by Search_Bar.
        /// </summary>
        private Dictionary<string, TVIEleve> ListeTVI = new Dictionary<string, TVIEleve>();
        /// <summary>
        /// Student whose details are shown; null before any selection and right after a deletion,
        /// which the edit and enrolment handlers check for.
        /// </summary>
        private Fiche_Eleve Selected;
        /// <summary>
        /// Grouping mode for the tree: 0 by first letter of the last name, 1 by full class, 2 by
        /// level; set from the clicked IDButton's ID.
        /// </summary>
        private int sorttype = 0;

        public Gestion_Eleves()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            getActualYear();
            GetEleveList();
            SortEleveList();
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // The combo box's Tag holds the name of a ContentPresenter; FindName looks it up in
            // this window's name scope and nothing happens if no element has that name.
            var toolkitComboBox = (AutoCompleteBox)sender;
            // Pick up the ContentPresenter Name in the ComboBox Tag.
            string contentPresenterName = (string)(toolkitComboBox.Tag);
            ContentPresenter presenter =
            this.FindName(contentPresenterName) as ContentPresenter;

            if (presenter != null)
            {
                presenter.Content = toolkitComboBox.SelectedItem;
            }
        }

        /// <summary>
        /// Converts centimetres to WPF device-independent pixels at 96 per inch, e.g. 2.54 cm gives
        /// 96 px.
        /// </summary>
        public double CmToPx(double cm)
        {
            return cm * (double)PixelUnitFactor.Cm;
        }

        /// <summary>
        /// Inverse of CmToPx, e.g. 96 px gives 2.54 cm.
        /// </summary>
        public double PxToCm(double px)
        {
            return px / (double)PixelUnitFactor.Cm;
        }

        private void getActualYear()
        {
            var dt = DateTime.Now;
            var year = dt.Year;
            var month = dt.Month;

            // The school year switches in August: a month from August to December of year Y gives
            // "Y-(Y+1)", while January to July of year Y gives "(Y-1)-Y".
            if (month > 7) actualyear = $"{year}-{year + 1}";
            else actualyear = $"{year - 1}-{year}";
        }

        private void Trie_Click(object sender, RoutedEventArgs e)
        {
            // Each sort button carries its mode (0, 1 or 2) in its ID.
            var btn = sender as IDButton;
            sorttype = btn.ID;
            SortEleveList();
        }

        private void GetEleveList()
        {
            var lst = new List<string>();
            EleveListe.Clear();
            foreach (var eleve in DataBase.Liste_Eleve)
            {
                EleveListe.Add(eleve);
                lst.Add(eleve.GetFullName());
            }
            // Names are sorted alphabetically so the autocomplete list reads in order,
            // independently of the tree's own ordering.
            lst.Sort();
            Search_Bar.ItemsSource = lst;
        }

        /// <summary>
        /// Rebuilds the whole tree from EleveListe: students are sorted by the key of the current
        /// mode, then walked in order, and a new bold group header is started each time the group
        /// key differs from the previous student's. Grouping is therefore correct only because the
        /// sort puts equal keys next to each other.
        /// </summary>
        private void SortEleveList()
        {
            Eleve_Liste.Items.Clear();
            ListeTVI.Clear();

            if (sorttype == 0)
            {
                var Current = new TreeViewItem();
                var CurrentLetter = ' ';
                // Full-name order also orders by last name first letter here, so all students
                // sharing an initial land in one group.
                EleveListe.Sort(delegate (Fiche_Eleve pair1, Fiche_Eleve pair2)
                {
                    return pair1.GetFullName().CompareTo(pair2.GetFullName());
                });

                var count = 0;
                foreach (var e in EleveListe)
                {
                    var c = new TextBlock { Text = e.GetFullName() };
                    // Stripes alternate on a counter running over the whole list, not per group,
                    // so a group can start on either colour.
                    var item = new TVIEleve { Header = c, Fiche_Eleve = e, FontSize = 14, FontWeight = FontWeights.Regular, Background = (count % 2 == 0) ? new SolidColorBrush(Colors.AliceBlue) : new SolidColorBrush(Colors.White) };
                    item.Expanded += TreeExpand;
                    item.Collapsed += TreeExpand;
                    item.MouseRightButtonUp += TVI_MouseRightButtonUp;
                    item.MouseRightButtonDown += TVI_MouseRightButtonDown;
                    // Dictionary.Add throws on a duplicate key, so two students must never share a
                    // full name; Sauvegarder's homonym check guards edits.
                    ListeTVI.Add(e.GetFullName(), item);

                    // First throws on an empty string, so every student needs a non-empty Nom for
                    // this mode to build.
                    if (e.Nom.ToUpper().First() == CurrentLetter)
                    {
                        Current.Items.Add(item);
                    }
                    else
                    {
                        Current = new TreeViewItem
                        {
                            Header = e.Nom.ToUpper().First(),
                            FontSize = 20,
                            FontWeight = FontWeights.Bold,
                            IsExpanded = true,
                            Background = new SolidColorBrush(Colors.LightGray)
                        };
                        CurrentLetter = e.Nom.ToUpper().First();
                        Eleve_Liste.Items.Add(Current);
                        Current.Items.Add(item);
                    }
                    count++;
                }
            }
            else if (sorttype == 1)
            {
                var Current = new TreeViewItem();
                var CurrentLetter = " ";
                EleveListe.Sort(delegate (Fiche_Eleve pair1, Fiche_Eleve pair2)
                {
                    // Students are ordered by GetClasseCompare but grouped by GetFullClasse, so
                    // these two must order consistently for each class to get a single header.
                    return pair1.GetClasseCompare().CompareTo(pair2.GetClasseCompare());
                });

                var count = 0;
                foreach (var e in EleveListe)
                {
                    var c = new TextBlock { Text = e.GetFullName() };
                    var item = new TVIEleve { Header = c, Fiche_Eleve = e, FontSize = 14, FontWeight = FontWeights.Regular, Background = (count % 2 == 0) ? new SolidColorBrush(Colors.AliceBlue) : new SolidColorBrush(Colors.White) };
                    item.Expanded += TreeExpand;
                    item.Collapsed += TreeExpand;
                    item.MouseRightButtonUp += TVI_MouseRightButtonUp;
                    item.MouseRightButtonDown += TVI_MouseRightButtonDown;
                    ListeTVI.Add(e.GetFullName(), item);

                    if (e.GetFullClasse() == CurrentLetter)
                    {
                        Current.Items.Add(item);
                    }
                    else
                    {
                        Current = new TreeViewItem
                        {
                            Header = e.GetFullClasse(),
                            FontSize = 20,
                            FontWeight = FontWeights.Bold,
                            IsExpanded = true
                        };
                        CurrentLetter = e.GetFullClasse();
                        Eleve_Liste.Items.Add(Current);
                        Current.Items.Add(item);
                    }
                    count++;
                }
            }
            else if (sorttype == 2)
            {

                var Current = new TreeViewItem();
                var CurrentLetter = 0;
                EleveListe.Sort(delegate (Fiche_Eleve pair1, Fiche_Eleve pair2)
                {
                    // Ordered by GetNiveauCompare but grouped on the raw Cl_Niveaux value, giving
                    // one header per level when the two agree.
                    return pair1.GetNiveauCompare().CompareTo(pair2.GetNiveauCompare());
                });

                var count = 0;
                foreach (var e in EleveListe)
                {
                    var c = new TextBlock { Text = e.GetFullName() };
                    var item = new TVIEleve { Header = c, Fiche_Eleve = e, FontSize = 14, FontWeight = FontWeights.Regular, Background = (count % 2 == 0) ? new SolidColorBrush(Colors.AliceBlue) : new SolidColorBrush(Colors.White) };
                    item.Expanded += TreeExpand;
                    item.Collapsed += TreeExpand;
                    item.MouseRightButtonUp += TVI_MouseRightButtonUp;
                    item.MouseRightButtonDown += TVI_MouseRightButtonDown;
                    ListeTVI.Add(e.GetFullName(), item);

                    if (e.Cl_Niveaux == CurrentLetter)
                    {
                        Current.Items.Add(item);
                    }
                    else
                    {
                        Current = new TreeViewItem
                        {
                            Header = e.Cl_Niveaux,
                            FontSize = 20,
                            FontWeight = FontWeights.Bold,
                            IsExpanded = true
                        };
                        CurrentLetter = e.Cl_Niveaux;
                        Eleve_Liste.Items.Add(Current);
                        Current.Items.Add(item);
                    }

                    count++;
                }
            }
            // With no students nothing is selected and the detail panel keeps its previous
            // content.
            if (EleveListe.Count == 0) return;
            Selected = EleveListe[0];
            // Selecting the first item in sorted order raises Eleve_Liste_SelectedItemChanged,
            // which fills the detail panel and sets Selected again.
            ListeTVI[Selected.GetFullName()].IsSelected = true;
        }

        private void RecreateClubList()
        {
            ListeClub.Items.Clear();
            // A club is listed when its Adherent collection contains the selected student.
            var listeinscriptions = DataBase.Liste_Club.Where(x => x.Adherent.Contains(Selected)).ToList();
            foreach (var club in listeinscriptions)
            {
                var item = new ListBoxItem
                {
                    Content = club.Nom
                };
                ListeClub.Items.Add(item);
            }
        }

        private void RecreateSortieList()
        {
            ListeSortie.Items.Clear();
            var listeinscriptions = DataBase.Liste_Sortie.Where(x => x.Participant.Contains(Selected)).ToList();
            foreach (var sortie in listeinscriptions)
            {
                var item = new ListBoxItem
                {
                    Content = sortie.Nom
                };
                ListeSortie.Items.Add(item);
            }
        }

        private void TVI_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void TVI_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void TreeExpand(object sender, RoutedEventArgs e)
        {
        }

        private void Modifier_Click(object sender, RoutedEventArgs e)
        {
            Info_Modifier.Visibility = Visibility.Hidden;
            Info_Sauvegarder.Visibility = Visibility.Visible;
            InfoBasique.Visibility = Visibility.Hidden;
            ChangeInfoBasique.Visibility = Visibility.Visible;
        }

        private void Sauvegarder_Click(object sender, RoutedEventArgs e)
        {
            if (Selected == null)
                return;
            // Reads the record from the database list itself, so the changes below land on the
            // stored student.
            var fiche = DataBase.Liste_Eleve[DataBase.Liste_Eleve.IndexOf(Selected)];

            //Récupération des données validées dans les champs de saisie:
            var niveau = new List<int> { 6, 5, 4, 3 };

            // The edited record is excluded, so saving without changing the name does not count
            // the student as their own homonym.
            var homonymes = DataBase.Liste_Eleve.Where(x => x.Nom == InfoChange_Nom.Text && x.Prenom == InfoChange_Prenom.Text && x != fiche).ToList();

            if (homonymes.Count != 0)
            {
                MessageBox.Show("Un élève portant le même Nom et Prénom est déjà enregistré", "Attention", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // Un nom vide ferait échouer l'arbre des élèves
            if (InfoChange_Nom.Text == "")
            {
                MessageBox.Show("Le nom de l'élève est vide", "Attention", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            fiche.Nom = InfoChange_Nom.Text;
            fiche.Prenom = InfoChange_Prenom.Text;
            fiche.Adhesion = InfoChange_Adhesion.Text;
            // Needs an item selected in InfoChange_Niveau, since index -1 is outside the table.
            fiche.Cl_Niveaux = niveau[InfoChange_Niveau.SelectedIndex];
            // Group combo indexes start at 0 while groups start at 1, e.g. index 2 stores group 3.
            fiche.Cl_Groupe = InfoChange_Groupe.SelectedIndex + 1;
            fiche.Cl_Complement = InfoChange_Complement.Text;
            DataBase.SaveDataBase();

            // The name is read after the update so the new name is the one searched for once the
            // tree is rebuilt.
            var name = fiche.GetFullName();

            EndSave();
            GetEleveList();
            // SortEleveList selects the first student; UpdateLayout then lets the rebuilt items be
            // laid out before ValidateSearch re-selects the edited one by name.
            SortEleveList();
            Eleve_Liste.UpdateLayout();
            ValidateSearch(name);
            Eleve_Liste.Focus();
        }

        private void EndSave()
        {
            Info_Modifier.Visibility = Visibility.Visible;
            Info_Sauvegarder.Visibility = Visibility.Hidden;
            InfoBasique.Visibility = Visibility.Visible;
            ChangeInfoBasique.Visibility = Visibility.Hidden;
        }

        private void Eleve_Liste_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Group headers are plain TreeViewItems, so selecting one leaves Selected and the
            // panel unchanged.
            if (!(Eleve_Liste.SelectedItem is TVIEleve)) return;

            var TVI = Eleve_Liste.SelectedItem as TVIEleve;
            var fiche = TVI.Fiche_Eleve;

            Selected = fiche;
            Info_Nom.Text = fiche.Nom;
            Info_Prenom.Text = fiche.Prenom;
            // Builds the class label, e.g. level 4, group 2, complement "B" gives "4°2 B".
            Info_Classe.Text = fiche.Cl_Niveaux + "°" + fiche.Cl_Groupe + " " + fiche.Cl_Complement;
            Info_Adhesion.Text = fiche.Adhesion;

            // Inverse of Sauvegarder's table, indexed by level: 6→0, 5→1, 4→2, 3→3; levels above 6
            // fall outside the table.
            var niveau = new List<int> { 0, 0, 0, 3, 2, 1, 0 };
            InfoChange_Nom.Text = fiche.Nom;
            InfoChange_Prenom.Text = fiche.Prenom;
            InfoChange_Niveau.SelectedIndex = niveau[fiche.Cl_Niveaux];
            InfoChange_Groupe.SelectedIndex = fiche.Cl_Groupe - 1;
            InfoChange_Complement.Text = fiche.Cl_Complement;
            InfoChange_Adhesion.Text = fiche.Adhesion;

            // Leaves edit mode so unsaved edits of the previous student are dropped from view.
            EndSave();

            // Runs after the InfoChange fields are filled, since the photo lookup reads the name
            // from them.
            CheckForPhoto();
            RecreateClubList();
            RecreateSortieList();
        }

        private void CheckForPhoto()
        {
            // Photo file names start with the upper-case last name, a space, the title-cased first
            // name and a dot; the comparison below lowercases both sides, so only spacing and the
            // dot matter, and the dot stops a shorter first name from matching a longer one.
            var lastname = InfoChange_Nom.Text.ToUpper();
            var firstname = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(InfoChange_Prenom.Text.ToLower());
            var fullname = lastname + " " + firstname + ".";

            foreach (var f in DataBase.PathsPhoto)
            {
                if (f.ToLower().StartsWith(fullname.ToLower()))
                {
                    var dir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    var path = $"{dir}\\{DataBase.FolderPhoto}\\{f}";
                    Portrait.Source = new BitmapImage(new Uri(path));
                    break;
                }
                // Each non-matching file sets the default icon, so it stays unless a later file
                // matches, which replaces it and ends the loop.
                Portrait.Source = new BitmapImage(new Uri("pack://application:,,,/Image/Icones/Icones-09.png"));
            }
        }

        private void Search_Bar_KeyDown(object sender, KeyEventArgs e)
        {
            // Tab, like Enter through Search_Bar_EnterKeyDown, confirms the typed name.
            if (e.Key == Key.Tab)
            {
                ValidateSearch(Search_Bar.Text);
            }
        }

        private void Search_Bar_EnterKeyDown(object obj)
        {
            ValidateSearch(Search_Bar.Text);
        }

        /// <summary>
        /// Only an exact full name that is a key of ListeTVI is found; any other text does nothing.
        /// </summary>
        private void ValidateSearch(string t)
        {
            if (ListeTVI.ContainsKey(t))
            {
                var itemori = Eleve_Liste.SelectedItem as TreeViewItem;
                if (itemori != null) itemori.IsSelected = false;
                ListeTVI[t].IsSelected = true;
                // Walks up the item's parents, expanding each header until the parent is the
                // TreeView itself, so the selected student is visible.
                for (var parent = ListeTVI[t].Parent; parent is TreeViewItem; parent = ((TreeViewItem)parent).Parent)
                {
                    ((TreeViewItem)parent).IsExpanded = true;
                }
                Eleve_Liste.Focus();
            }
        }

        private void Return_Click(object sender, RoutedEventArgs e)
        {
            // The new window becomes the application's main window before this one closes, so the
            // main window reference never points at the closed window.
            var w = new MainWindow();
            Application.Current.MainWindow = w;
            Close();
            w.Show();
        }

        private void NewEleve_Click(object sender, RoutedEventArgs e)
        {
            EndSave();
            var w = new Creation_Eleve();
            w.ShowDialog();
            // The new record is added only when the creation dialog ends with OK; the rebuilt tree
            // then selects the first student, not the new one.
            if (w.Result == MessageBoxResult.OK)
            {
                DataBase.Liste_Eleve.Add(w.Fiche);
                DataBase.SaveDataBase();
                GetEleveList();
                SortEleveList();
                Eleve_Liste.UpdateLayout();
                Eleve_Liste.Focus();
            }
        }

        private void DeleteEleve_Click(object sender, RoutedEventArgs e)
        {
            EndSave();
            if (Selected == null)
                return;

            var name = Selected.GetFullName();
            // Only Yes goes on; Cancel, No and closing the box without a choice keep the student.
            switch (MessageBox.Show("Etes vous Sur de vouloir supprimer l'élève " + name + " ?", "Attention suppression", MessageBoxButton.YesNoCancel, MessageBoxImage.Warning))
            {
                case MessageBoxResult.Cancel:
                case MessageBoxResult.No:
                case MessageBoxResult.None:
                    return;
            }

            DataBase.Liste_Eleve.Remove(Selected);
            // The student is also removed from every club and outing, so no enrolment refers to a
            // deleted record when the database is saved.
            foreach (var club in DataBase.Liste_Club) club.Adherent.Remove(Selected);
            foreach (var sortie in DataBase.Liste_Sortie) sortie.RemoveParticipant(Selected);
            // Cleared before the rebuild; SortEleveList then selects the first remaining student,
            // if any.
            Selected = null;
            DataBase.SaveDataBase();
            GetEleveList();
            SortEleveList();
            Eleve_Liste.UpdateLayout();
            Eleve_Liste.Focus();
        }

        private void Inscriptions_Click(object sender, RoutedEventArgs e)
        {
            if (Selected == null)
                return;
            #region Load Inscriptions
            // The dialog starts with the student's current clubs as its selection.
            var clubs = DataBase.Liste_Club.Where(x => x.Adherent.Contains(Selected)).ToList();
            var w = new Gestion_Inscriptions { SelectedClub = clubs };
            w.ShowDialog();

            if (w.Resultat == MessageBoxResult.OK)
            {
                // Syncs each club with the dialog's selection: adds the student to selected clubs
                // they are not in, removes them from the others; the Contains checks prevent
                // duplicate entries.
                foreach (var f in DataBase.Liste_Club)
                {
                    if (w.SelectedClub.Contains(f))
                    {
                        if (!f.Adherent.Contains(Selected)) f.Adherent.Add(Selected);
                    }
                    else
                    {
                        if (f.Adherent.Contains(Selected)) f.Adherent.Remove(Selected);
                    }
                }
            }
            #endregion
            // The list is redrawn and the database saved even when the dialog was cancelled.
            RecreateClubList();
            DataBase.SaveDataBase();
        }

        private void InscriptionsSortie_Click(object sender, RoutedEventArgs e)
        {
            if (Selected == null)
                return;

            #region Load Inscriptions
            var sorties = DataBase.Liste_Sortie.Where(x => x.Participant.Contains(Selected)).ToList();
            var w = new Gestion_SortieInscription { SelectedSortie = sorties };
            w.ShowDialog();

            if (w.Resultat == MessageBoxResult.OK)
            {
                // Same sync as for clubs, but enrolment goes through AddParticipant and
                // RemoveParticipant instead of editing Participant directly.
                foreach (var f in DataBase.Liste_Sortie)
                {
                    if (w.SelectedSortie.Contains(f))
                    {
                        if (!f.Participant.Contains(Selected)) f.AddParticipant(Selected);
                    }
                    else
                    {
                        if (f.Participant.Contains(Selected)) f.RemoveParticipant(Selected);
                    }
                }
            }
            #endregion

            RecreateSortieList();
            DataBase.SaveDataBase();
        }

        /// <summary>
        /// Device-independent pixels per unit at WPF's 96 per inch: 1 inch is 96, 1 cm is about
        /// 37.8 and 1 point is about 1.333.
        /// </summary>
        private struct PixelUnitFactor
        {
            public const double Px = 1;
            public const double Inch = 96;
            public const double Cm = 96 / 2.54;
            public const double Pt = 96d / 72;
        }
    }
}
