using System.Windows.Controls;
using System.Windows.Input;

namespace PrivaNix.File
{
    public delegate void EnterKeyDownHandler(object obj);

    /// <summary>
    /// Barre de recherche qui signale l'appui sur Entrée, pour valider la recherche
    /// </summary>
    public class MyAutoCompleteBox : AutoCompleteBox
    {
        public event EnterKeyDownHandler EnterKeyDown;

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.Enter)
                EnterKeyDown?.Invoke(this);
        }
    }
}
