/*
 * Column kinds: last name, first name, class, date, identifier, other.
 */
namespace PrivaNix.Fenetre
{
    public enum ColonneExcel { NOM, PRENOM, CLASSE, DATE, ID, AUTRE }
}
