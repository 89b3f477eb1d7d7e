/*
 * Weekday names and payment methods, including a "none" choice.
 */
namespace PrivaNix.Data
{
    public enum Jour { Lundi, Mardi, Mercredi, Jeudi, Vendredi, Samedi, Dimanche }
    public enum Payment { Cheque, Espece, Credit, Aucun, CB }
}
