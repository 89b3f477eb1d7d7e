/*
 * Lets the user browse, edit, create and delete outings (Fiche_Sortie) held in
 * DataBase.Liste_Sortie, and record how much each registered member paid, by cheque or in cash.
 * GetSortieList copies the database list into SortieListe and the search suggestions.
 * SortSortieList then builds the grouped tree, registers every item in ListeTVI under its name and
 * selects the first outing. A selection change fills the info panels and rebuilds the payment rows
 * for Selected. Each change is saved through DataBase.SaveDataBase, then GetSortieList and
 * SortSortieList run again, in that order, so the tree matches the database.
 */
using PrivaNix.File;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using PrivaNix.Data;
using System.Windows.Interop;

namespace PrivaNix.Fenetre
{
    /// <summary>
    /// Logique d'interaction pour Gestion_Sorties.xaml
    /// </summary>
    public partial class Gestion_Sorties : System.Windows.Window
    {
        
        /// <summary>
        /// Working copy of the database list. SortSortieList sorts it in place, which reorders this
        /// list only and not DataBase.Liste_Sortie; GetSortieList refills it.
        /// </summary>
        private List<Fiche_Sortie> SortieListe = new List<Fiche_Sortie>();
        /// <summary>
        /// Outing shown in the panels and edited by the handlers. It is set to the first outing by
        /// SortSortieList and by each tree selection, and set to null after a deletion; the save
        /// and registration handlers return early when it is null.
        /// </summary>
        private Fiche_Sortie Selected;
        /// <summary>
        /// Maps an outing name to its tree item, so search and save can reselect an outing by name.
        /// Dictionary.Add throws on a repeated key, so names must be unique; the save handler
        /// refuses a name already used by another outing.
        /// </summary>
        private Dictionary<string, TVISortie> ListeTVI = new Dictionary<string, TVISortie>();

        /// <summary>
        /// 0 groups the tree by first letter and 1 by day; Trie_Click sets it from the clicked
        /// button's ID. Only these two values build any groups.
        /// </summary>
        private int sorttype = 0;


        public Gestion_Sorties()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // GetSortieList must run first, because SortSortieList reads SortieListe.
            GetSortieList();
            SortSortieList();
        }
        /// <summary>
        /// Clearing first lets this run again after every change without duplicating entries. The
        /// suggestion names are sorted alphabetically, whatever the tree order.
        /// </summary>
        private void GetSortieList()
        {
            var autoCompleteList = new List<string>();
            SortieListe.Clear();
            foreach (var s in DataBase.Liste_Sortie)
            {
                SortieListe.Add(s);
                autoCompleteList.Add(s.Nom);
            }
            autoCompleteList.Sort();
            Search_Bar.ItemsSource = autoCompleteList;
        }
        private void SortSortieList()
        {
            // Both are emptied before rebuilding, otherwise ListeTVI.Add would throw on names
            // already registered.
            Sortie_Liste.Items.Clear();
            ListeTVI.Clear();
            if (sorttype == 0)//Sortie en ordre alphabétique
            {
                TreeViewItem GroupSortie = new TreeViewItem();
                // A space as start value makes the first outing, whose name normally starts with a
                // letter, open a new group.
                char lastletter = ' ';

                // Grouping only works because equal first letters end up next to each other after
                // this sort. For example "atelier", "Balade", "bowling" give the uppercase letters
                // A, B, B, so two groups: A, then B holding two outings.
                SortieListe.Sort((pair1, pair2) => pair1.Nom.CompareTo(pair2.Nom));
                int i = 0;

                foreach (Fiche_Sortie fiche in SortieListe) //chaque nom
                {
                    TextBlock SortieNom = new TextBlock(){ Text = fiche.Nom };
                    // The alternating colour counts i across the whole list, not per group: i=0 is
                    // AliceBlue, i=1 White, i=2 AliceBlue, even when a new group starts in
                    // between.
                    TVISortie tvisortie = new TVISortie()
                    {
                        Header = SortieNom,
                        Fiche_Sortie = fiche,
                        FontSize = 14,
                        FontWeight = FontWeights.Regular,
                        Background = (i%2==0? new SolidColorBrush(Colors.AliceBlue): new SolidColorBrush(Colors.White))
                    };
                    tvisortie.Expanded += TreeExpand;
                    tvisortie.Collapsed += TreeExpand;
                    tvisortie.MouseRightButtonUp += TVI_MouseRightButtonUp;
                    tvisortie.MouseRightButtonDown += TVI_MouseRightButtonDown;
                    ListeTVI.Add(fiche.Nom, tvisortie);

                    // The letter is uppercased, so "balade" and "Bowling" share group B.
                    if (fiche.Nom.ToUpper().First() == lastletter)//Mettre dans le groupe correspondant
                    {
                        GroupSortie.Items.Add(tvisortie);
                    }
                    else//Creation d'un nouveau group
                    {
                        GroupSortie = new TreeViewItem() 
                        { 
                            Header = fiche.Nom.ToUpper().First(), 
                            FontSize = 20,
                            FontWeight = FontWeights.Bold,
                            IsExpanded = true,
                            Background = new SolidColorBrush(Colors.LightGray) 
                        };
                        lastletter = fiche.Nom.ToUpper().First();
                        Sortie_Liste.Items.Add(GroupSortie);
                        GroupSortie.Items.Add(tvisortie);
                    }              
                    i++;
                }
            }
            // Sorting by the full DateTime keeps outings of the same day together, and the header
            // compares only the short date text. Two outings on the same day at 12:00 and 18:00
            // therefore fall under one header.
            if (sorttype == 1)//Sortie en ordre de date
            {
                TreeViewItem GroupSortie = new TreeViewItem();
                string lastdate = "";

                SortieListe.Sort((pair1, pair2) => pair1.Date.CompareTo(pair2.Date));
                int i = 0;

                foreach (Fiche_Sortie fiche in SortieListe) //chaque nom
                {
                    TextBlock SortieNom = new TextBlock() { Text = fiche.Nom };
                    TVISortie tvisortie = new TVISortie()
                    {
                        Header = SortieNom,
                        Fiche_Sortie = fiche,
                        FontSize = 14,
                        FontWeight = FontWeights.Regular,
                        Background = (i % 2 == 0 ? new SolidColorBrush(Colors.AliceBlue) : new SolidColorBrush(Colors.White))
                    };
                    tvisortie.Expanded += TreeExpand;
                    tvisortie.Collapsed += TreeExpand;
                    tvisortie.MouseRightButtonUp += TVI_MouseRightButtonUp;
                    tvisortie.MouseRightButtonDown += TVI_MouseRightButtonDown;
                    ListeTVI.Add(fiche.Nom, tvisortie);

                    if (fiche.Date.ToShortDateString() == lastdate)//Mettre dans le groupe correspondant
                    {
                        GroupSortie.Items.Add(tvisortie);
                    }
                    else//Creation d'un nouveau group
                    {
                        GroupSortie = new TreeViewItem()
                        {
                            Header = fiche.Date.ToShortDateString(),
                            FontSize = 20,
                            FontWeight = FontWeights.Bold,
                            IsExpanded = true,
                            Background = new SolidColorBrush(Colors.LightGray)
                        };
                        lastdate = fiche.Date.ToShortDateString();
                        Sortie_Liste.Items.Add(GroupSortie);
                        GroupSortie.Items.Add(tvisortie);
                    }
                    i++;
                }
            }
            // Selecting the first outing of the current order raises
            // Sortie_Liste_SelectedItemChanged, which fills the panels and the payment rows.
            if (SortieListe.Count > 0)
            {
                Selected = SortieListe[0];
                ListeTVI[Selected.Nom].IsSelected = true;
            }
        }
        /// <summary>
        /// Builds one row per entry of Selected.Reglements: the member name, green when Item3 (paid
        /// enough) is true and red otherwise, then a 20-pixel cheque box and a 20-pixel cash box.
        /// The amount Item1 appears only in the box that matches the method Item2. Each box gets
        /// the row position i as ID, and PaymentChange_TextChanged turns it back into a key by
        /// position, so it relies on Reglements keeping the same key order.
        /// </summary>
        private void RecreateAdherentsList()
        {
            ListeAdherent.Items.Clear();
            int i = 0;
            foreach (var eleve in Selected.Reglements)
            {
                Grid MemberInfo = new Grid();
                MemberInfo.ColumnDefinitions.Add(new ColumnDefinition());
                MemberInfo.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(20) });
                MemberInfo.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(20) });

                TextBlock NomText = new TextBlock() 
                { 
                    Text = eleve.Key.GetFullName(), 
                    Foreground = new SolidColorBrush(eleve.Value.Item3 ? Colors.Green : Colors.Red)
                };
                NomText.SetValue(Grid.ColumnProperty, 0);
                MemberInfo.Children.Add(NomText);

                // Text is filled before TextChanged is attached, so showing the stored amounts
                // does not trigger a save.
                TextBoxPayment ChequePayment = new TextBoxPayment()
                {
                    Text = eleve.Value.Item2 == Payment.Cheque ? eleve.Value.Item1.ToString() : "",
                    ID = i,
                    payment = Payment.Cheque
                };
                ChequePayment.SetValue(Grid.ColumnProperty, 1);
                ChequePayment.TextChanged += PaymentChange_TextChanged;
                MemberInfo.Children.Add(ChequePayment);

                ChequePayment = new TextBoxPayment()
                {
                    Text = eleve.Value.Item2 == Payment.Espece ? eleve.Value.Item1.ToString() : "",
                    ID = i,
                    payment = Payment.Espece
                };
                ChequePayment.SetValue(Grid.ColumnProperty, 2);
                ChequePayment.TextChanged += PaymentChange_TextChanged;
                MemberInfo.Children.Add(ChequePayment);

                ListBoxItem item = new ListBoxItem() { Content = MemberInfo };
                ListeAdherent.Items.Add(item);
                i++;
            }
        }
        private void RecreateSortieList()
        {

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

        /// <summary>
        /// Group headers are plain TreeViewItems and are ignored; only outing items carry a
        /// Fiche_Sortie.
        /// </summary>
        private void Sortie_Liste_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (Sortie_Liste.SelectedItem is TVISortie == false)
                return;
            TVISortie tvi = Sortie_Liste.SelectedItem as TVISortie;
            Fiche_Sortie f = tvi.Fiche_Sortie;
            Selected = f;
            Info_Nom.Text = f.Nom;
            Info_Date.Text = f.Date.ToShortDateString();
            Info_Prix.Text = f.Participation.ToString();
            Info_Adherents.Text = f.Participant.Count.ToString();
            // The edit fields are refilled on every selection, so unsaved edits from the previous
            // outing are discarded.
            InfoChange_Nom.Text = f.Nom;
            InfoChange_Date.SelectedDate = f.Date;
            InfoChange_Prix.Text = f.Participation.ToString();
            InfoChange_Adherents.Text = f.Participant.Count.ToString();

            // Returns to read mode, so the edit fields never stay open for an outing other than
            // the one they were filled for.
            EndSave();

            RecreateAdherentsList();
            RecreateSortieList();
        }

        private void Trie_Click(object sender, RoutedEventArgs e)
        {
            // Trie_Click is meant for IDButton senders; their ID becomes the sort mode.
            var btn = sender as IDButton;
            sorttype = btn.ID;
            SortSortieList();
        }

        /// <summary>
        /// Switches both panels and buttons to edit mode; EndSave does the reverse.
        /// </summary>
        private void Info_Modifier_Click(object sender, RoutedEventArgs e)
        {
            Info_Modifier.Visibility = Visibility.Collapsed;
            Info_Sauvegarder.Visibility = Visibility.Visible;
            InfoBasique.Visibility = Visibility.Collapsed;
            ChangeInfoBasique.Visibility = Visibility.Visible;
        }

        private void Info_Sauvegarder_Click(object sender, RoutedEventArgs e)
        {
            if (Selected == null)
                return;
            // Looks up the database entry that equals Selected, so the edits below are written to
            // that entry.
            var fiche = DataBase.Liste_Sortie[DataBase.Liste_Sortie.IndexOf(Selected)];

            // Excluding the outing itself allows it to be saved under its current name.
            var inter = DataBase.Liste_Sortie.Where(x => x.Nom == InfoChange_Nom.Text && x != fiche).ToList();
            if (inter.Count != 0)
            {
                MessageBox.Show("Une Sortie portant le même Nom est déjà enregistré", "Attention", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else
            {
                double participation = 0;
                // TryParse uses the current culture: under a French culture "12,5" gives 12.5.
                bool is_participation_value = double.TryParse(InfoChange_Prix.Text, out participation);
                if(!is_participation_value)
                {
                    MessageBox.Show("Le format du prix n'est pas valide", "Attention", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                // Un nom vide ferait échouer l'arbre des sorties, et une date effacée est nulle
                if (InfoChange_Nom.Text == "" || InfoChange_Date.SelectedDate == null)
                {
                    MessageBox.Show("Le nom ou la date de la sortie n'est pas valide", "Attention", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                // Fields are written only after every check has passed, so a refused save leaves
                // the outing unchanged.
                fiche.Nom = InfoChange_Nom.Text;
                fiche.Date = (DateTime)(InfoChange_Date.SelectedDate);
                fiche.Participation = participation;
                DataBase.SaveDataBase();
                // The new name is kept to reselect the outing after the tree has been rebuilt.
                string tag = fiche.Nom;

                EndSave();
                GetSortieList();
                SortSortieList();
                // Forces a layout pass on the rebuilt tree before ValidateSearch selects and
                // expands the saved outing.
                Sortie_Liste.UpdateLayout();
                ValidateSearch(tag);
                Sortie_Liste.Focus();
            }
        }
        private void EndSave()
        {
            Info_Modifier.Visibility = Visibility.Visible;
            Info_Sauvegarder.Visibility = Visibility.Collapsed;
            InfoBasique.Visibility = Visibility.Visible;
            ChangeInfoBasique.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Selects the outing whose name equals t exactly, case included, using ListeTVI. Unknown
        /// text does nothing. Every parent item up to the tree is expanded so the selection is
        /// visible.
        /// </summary>
        private void ValidateSearch(string t)
        {
            if (ListeTVI.ContainsKey(t))
            {
                TreeViewItem item = Sortie_Liste.SelectedItem as TreeViewItem;
                if (item != null) item.IsSelected = false;//Si on ne deselect pas ça ne bouge pas
                ListeTVI[t].IsSelected = true;
                for (DependencyObject parent = ListeTVI[t].Parent; parent is TreeViewItem; parent = ((TreeViewItem)parent).Parent)
                {
                    ((TreeViewItem)parent).IsExpanded = true;
                }
                Sortie_Liste.Focus();
            }
        }


        /// <summary>
        /// The new window becomes Application.MainWindow before this one closes, so the main window
        /// never refers to a closed window.
        /// </summary>
        private void Return_Click(object sender, RoutedEventArgs e)
        {
            MainWindow fenetre = new MainWindow();
            Application.Current.MainWindow = fenetre;
            Close();

            fenetre.Show();
        }

        private void Search_Bar_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The box's Tag names a ContentPresenter that receives the chosen suggestion; nothing
            // happens when no element of that name is found.
            AutoCompleteBox autoCompleteBox = (AutoCompleteBox)sender;
            string elementName = (string)autoCompleteBox.Tag;
            if (FindName(elementName) is ContentPresenter presenter)
            {
                presenter.Content = autoCompleteBox.SelectedItem;
            }
        }

        private void Search_Bar_KeyDown(object sender, KeyEventArgs e)
        {
            // Tab confirms the search; Search_Bar_EnterKeyDown does the same for Enter.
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
        /// Any edit in progress is abandoned before the modal dialog opens.
        /// </summary>
        private void NewSortie_Click(object sender, RoutedEventArgs e)
        {
            EndSave();
            Creation_Sortie fenetre = new Creation_Sortie();

            fenetre.ShowDialog();
            // Only an OK result adds the outing. After the rebuild, SortSortieList selects the
            // first outing in sort order, not the new one.
            if (fenetre.Result == MessageBoxResult.OK)
            {
                DataBase.Liste_Sortie.Add(fenetre.Fiche);
                DataBase.SaveDataBase();
                GetSortieList();
                SortSortieList();
                Sortie_Liste.UpdateLayout();
                Sortie_Liste.Focus();
            }
        }
        private void DeleteSortie_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected the prompt shows an empty name, and Remove(null) then finds
            // nothing to delete. The deleted outing is no longer the selected one.
            string nom = Selected != null ? Selected.Nom : "";
            var m = MessageBox.Show("Etes vous Sur de vouloir supprimer le club " + nom + " ?", "Attention suppression", MessageBoxButton.YesNoCancel, MessageBoxImage.Warning);
            // Only Yes goes on; None covers the box being closed without an answer.
            if (m == MessageBoxResult.Cancel || m == MessageBoxResult.No || m == MessageBoxResult.None)
                return;

            DataBase.Liste_Sortie.Remove(Selected);
            Selected = null;
            // Saved before the rebuild, so the tree is built from the list without the deleted
            // outing and reselects the first one left.
            DataBase.SaveDataBase();

            GetSortieList();
            SortSortieList();
            Sortie_Liste.UpdateLayout();
            Sortie_Liste.Focus();
        }

        /// <summary>
        /// Opens the member picker with the outing's current participants. On OK, every member in
        /// DataBase.Liste_Eleve is checked in turn: those returned in SelectedEleve are added and
        /// all others removed, so the result is exactly the picked set.
        /// </summary>
        private void Inscriptions_Click(object sender, RoutedEventArgs e)
        {
            if (Selected == null)
                return;

            List<Fiche_Eleve> liste = Selected.Participant;

            Gestion_Adherents fenetre = new Gestion_Adherents();
            fenetre.SelectedEleve = liste;
            fenetre.ShowDialog();
            if(fenetre.Resultat == MessageBoxResult.OK)
            {
                foreach(var f in DataBase.Liste_Eleve)
                {
                    if(fenetre.SelectedEleve.Contains(f))
                    {
                        Selected.AddParticipant(f);
                    }
                    else
                    {
                        Selected.RemoveParticipant(f);
                    }
                }
            }
            // The rows are rebuilt and the database saved even when the dialog was cancelled.
            RecreateAdherentsList();
            DataBase.SaveDataBase();
        }
        private void InscriptionsSortie_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Stores a typed amount as (amount, method, amount &gt;= Participation). With
        /// Participation 15, typing "10" in the cheque box stores (10, Cheque, false) and turns the
        /// name red; "15" stores true and turns it green. Each keystroke that parses is saved:
        /// typing "15" first stores 1, then 15. Text that does not parse turns red and stores
        /// nothing.
        /// </summary>
        private void PaymentChange_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBoxPayment textbox = sender as TextBoxPayment;
            // An empty box is skipped, so clearing the other box below does not overwrite the
            // payment just stored.
            if (textbox.Text != "")
            {
                double numb = 0;
                bool isnumb = double.TryParse(textbox.Text, out numb);
                if (!isnumb)
                {
                    textbox.Foreground = new SolidColorBrush(Colors.Red);
                }
                else
                {
                    textbox.Foreground = new SolidColorBrush(Colors.Black);
                    var t = new Tuple<double, Payment, bool>(numb, textbox.payment, numb >= Selected.Participation);
                    // Converts the row position in ID back to the member key at that position.
                    Selected.Reglements[Selected.Reglements.Keys.ToList()[textbox.ID]] = t;

                    // Only this row is updated, as RecreateAdherentsList would show it: rebuilding
                    // the list would replace the box being typed in.
                    var row = textbox.Parent as Grid;
                    (row.Children[0] as TextBlock).Foreground = new SolidColorBrush(t.Item3 ? Colors.Green : Colors.Red);
                    // Only one method per row can hold an amount, so the other box is emptied; its
                    // TextChanged sees empty text and returns.
                    foreach (var other in row.Children.OfType<TextBoxPayment>().Where(x => x != textbox))
                        other.Text = "";
                    DataBase.SaveDataBase();
                }
            }
        }
    }
}
