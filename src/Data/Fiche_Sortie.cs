using System;
using System.Collections.Generic;

namespace PrivaNix.Data
{
    public class Fiche_Sortie
    {
        public string Nom { get; set; } = "";
        public DateTime Date { get; set; }
        /// <summary>
        /// Prix de la sortie.
        /// </summary>
        public double Participation { get; set; }
        public List<Fiche_Eleve> Participant { get; set; } = new List<Fiche_Eleve>();
        /// <summary>
        /// Règlement de chaque participant: montant, moyen de paiement, et si le montant couvre le
        /// prix.
        /// </summary>
        public Dictionary<Fiche_Eleve, Tuple<double, Payment, bool>> Reglements { get; set; } = new Dictionary<Fiche_Eleve, Tuple<double, Payment, bool>>();

        /// <summary>
        /// L'élève figure une fois dans Participant et dans Reglements, même s'il est déjà dans
        /// Participant.
        /// </summary>
        public void AddParticipant(Fiche_Eleve f)
        {
            if (!Participant.Contains(f)) Participant.Add(f);
            if (!Reglements.ContainsKey(f)) Reglements.Add(f, new Tuple<double, Payment, bool>(0, Payment.Aucun, false));
        }

        public void RemoveParticipant(Fiche_Eleve f)
        {
            Participant.Remove(f);
            Reglements.Remove(f);
        }
    }
}
