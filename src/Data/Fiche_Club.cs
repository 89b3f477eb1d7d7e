/*
 * Holds a club's name, weekly timetable and member pupils, shared with the pupil list.
 */
using System.Collections.Generic;

namespace PrivaNix.Data
{
    public class Fiche_Club
    {
        public string Nom { get; set; } = "";
        public Horaire Horaire { get; set; } = new Horaire();
        public List<Fiche_Eleve> Adherent { get; set; } = new List<Fiche_Eleve>();
    }
}
