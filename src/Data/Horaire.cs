using System.Collections.Generic;
using System.Linq;

namespace PrivaNix.Data
{
    /// <summary>
    /// Horaire hebdomadaire d'un club.
    /// </summary>
    public class Horaire
    {
        public List<Creneau> Creneaux { get; set; } = new List<Creneau>();

        /// <summary>
        /// Vrai si un créneau du jour couvre l'heure donnée (début inclus, fin exclue).
        /// </summary>
        public bool Open(Jour jour, int heure, int minute)
        {
            int t = heure * 60 + minute;
            return Creneaux.Any(c => c.Jour == jour && c.Hdebut * 60 + c.Mdebut <= t && t < c.Hfin * 60 + c.Mfin);
        }

        public override string ToString()
        {
            return ToString(true);
        }

        /// <summary>
        /// Une ligne par jour qui a des créneaux, "Lundi 10h00-11h30|14h00-15h00"; sur une seule
        /// ligne si multiligne est faux.
        /// </summary>
        public string ToString(bool multiligne)
        {
            IEnumerable<string> jours = Creneaux.GroupBy(c => c.Jour).OrderBy(g => g.Key)
                .Select(g => g.Key + " " + string.Join("|", g.OrderBy(c => c.Hdebut * 60 + c.Mdebut).Select(c => c.ToString(false))));
            return string.Join(multiligne ? "\n" : " ", jours);
        }

        /// <summary>
        /// Un horaire qui regroupe les créneaux (les mêmes objets) de tous les horaires, par jour
        /// puis par heure de début.
        /// </summary>
        public static Horaire Concat(List<Horaire> horaires)
        {
            return new Horaire
            {
                Creneaux = horaires.SelectMany(h => h.Creneaux).OrderBy(c => c.Jour).ThenBy(c => c.Hdebut * 60 + c.Mdebut).ToList()
            };
        }
    }
}
