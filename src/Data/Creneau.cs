namespace PrivaNix.Data
{
    /// <summary>
    /// Créneau d'un jour, de Hdebut:Mdebut à Hfin:Mfin.
    /// </summary>
    public class Creneau
    {
        public Jour Jour { get; set; }
        public int Hdebut { get; set; }
        public int Mdebut { get; set; }
        public int Hfin { get; set; }
        public int Mfin { get; set; }

        public override string ToString()
        {
            return ToString(true);
        }

        /// <summary>
        /// "Lundi 10h00-11h30", ou "10h00-11h30" sans le jour.
        /// </summary>
        public string ToString(bool jour)
        {
            string heures = $"{Hdebut}h{Mdebut:00}-{Hfin}h{Mfin:00}";
            return jour ? Jour + " " + heures : heures;
        }
    }
}
