using System;
using System.Collections.Generic;
using System.Linq;

namespace PrivaNix.Data
{
    /// <summary>
    /// Fiche d'un élève; les fenêtres la retrouvent par référence.
    /// </summary>
    public class Fiche_Eleve
    {
        public string Nom { get; set; } = "";
        public string Prenom { get; set; } = "";
        /// <summary>
        /// Année scolaire d'adhésion, par exemple "2017-2018".
        /// </summary>
        public string Adhesion { get; set; } = "";
        /// <summary>
        /// Niveau 6, 5, 4 ou 3.
        /// </summary>
        public int Cl_Niveaux { get; set; }
        /// <summary>
        /// Groupe, à partir de 1.
        /// </summary>
        public int Cl_Groupe { get; set; }
        public string Cl_Complement { get; set; } = "";
        public int ID { get; set; }
        public DateTime AddTime { get; set; }

        /// <summary>
        /// Un nouvel élève prend un ID qu'aucun élève de la base n'a.
        /// </summary>
        public Fiche_Eleve()
        {
            ID = DataBase.Liste_Eleve.Select(x => x.ID).DefaultIfEmpty(-1).Max() + 1;
            AddTime = DateTime.Now;
        }

        /// <summary>
        /// "NOM Prénom", comme les fichiers photo sont nommés.
        /// </summary>
        public string GetFullName()
        {
            return Nom + " " + Prenom;
        }

        /// <summary>
        /// "4°2", suivi d'un espace et du complément s'il y en a un.
        /// </summary>
        public string GetFullClasse()
        {
            string classe = Cl_Niveaux + "°" + Cl_Groupe;
            if (!string.IsNullOrEmpty(Cl_Complement)) classe += " " + Cl_Complement;
            return classe;
        }

        /// <summary>
        /// Clé de tri par classe: niveaux dans l'ordre 6, 5, 4, 3, puis groupe, complément et nom.
        /// </summary>
        public (int, int, string, string) GetClasseCompare()
        {
            return (-Cl_Niveaux, Cl_Groupe, Cl_Complement, GetFullName());
        }

        /// <summary>
        /// Clé de tri par niveau: niveaux dans l'ordre 6, 5, 4, 3, puis nom.
        /// </summary>
        public (int, string) GetNiveauCompare()
        {
            return (-Cl_Niveaux, GetFullName());
        }

        public bool CompareName(Fiche_Eleve other)
        {
            return Nom == other.Nom && Prenom == other.Prenom;
        }

        /// <summary>
        /// Clubs de la base dont l'élève est adhérent, dans l'ordre de la base.
        /// </summary>
        public List<Fiche_Club> GetClubs()
        {
            return DataBase.Liste_Club.Where(x => x.Adherent.Contains(this)).ToList();
        }

        /// <summary>
        /// Créneaux de tous les clubs de l'élève, une liste par jour indexée par (int)Jour.
        /// </summary>
        public List<Creneau>[] GetEmploiDuTemp_Concat()
        {
            Horaire concat = Horaire.Concat(GetClubs().Select(x => x.Horaire).ToList());
            List<Creneau>[] emploi = new List<Creneau>[7];
            for (int i = 0; i < 7; i++)
                emploi[i] = concat.Creneaux.Where(x => (int)x.Jour == i).ToList();
            return emploi;
        }
    }
}
