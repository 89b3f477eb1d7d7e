/*
 * Keeps the pupils, clubs and outings as three static lists and stores them together in one XML
 * file in the program's folder. LoadDataBase replaces the lists with what the file holds, or with
 * empty lists if there is no file, then lists the photo folder and sets Loaded. SaveDataBase
 * writes the three lists back as one tuple. Club members and outing participants are stored as
 * references to pupils, so they come back as the same objects as the entries of Liste_Eleve.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace PrivaNix.Data
{
    /// <summary>
    /// Base de donnée du programme, enregistrée dans un fichier à côté de l'exécutable.
    /// </summary>
    public static class DataBase
    {
        /// <summary>
        /// LoadDataBase assigns new list objects, so a list reference kept from before a load no
        /// longer reflects the database.
        /// </summary>
        public static List<Fiche_Eleve> Liste_Eleve = new List<Fiche_Eleve>();
        public static List<Fiche_Club> Liste_Club = new List<Fiche_Club>();
        public static List<Fiche_Sortie> Liste_Sortie = new List<Fiche_Sortie>();
        /// <summary>
        /// Noms des fichiers du dossier photo.
        /// </summary>
        public static List<string> PathsPhoto = new List<string>();
        /// <summary>
        /// Folder name relative to the executable's folder; GetPath builds the full path.
        /// </summary>
        public static string FolderPhoto = "Photos";
        public static string FolderImport = "Importation";
        private const string FileDataBase = "DataBase.xml";
        /// <summary>
        /// Set to true only at the end of LoadDataBase, after the lists and the photo names are in
        /// place.
        /// </summary>
        public static bool Loaded = false;

        /// <summary>
        /// Les élèves des clubs et des sorties sont enregistrés comme références aux élèves de
        /// Liste_Eleve, et le restent au chargement.
        /// </summary>
        private static DataContractSerializer Serializer = new DataContractSerializer(typeof(Tuple<List<Fiche_Eleve>, List<Fiche_Club>, List<Fiche_Sortie>>), null, int.MaxValue, false, true, null);

        /// <summary>
        /// Joins the folder of the assembly that holds this class with the given name.
        /// </summary>
        private static string GetPath(string name)
        {
            string executableLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            return string.Format("{0}\\{1}", executableLocation, name);
        }

        /// <summary>
        /// If ReadObject throws, the lists and Loaded keep their earlier values, because they are
        /// assigned only after reading succeeds.
        /// </summary>
        public static void LoadDataBase()
        {
            string path = GetPath(FileDataBase);
            if (System.IO.File.Exists(path))
            {
                using (FileStream fs = new FileStream(path, FileMode.Open))
                {
                    // The tuple order here must match the order used by SaveDataBase.
                    var contenu = (Tuple<List<Fiche_Eleve>, List<Fiche_Club>, List<Fiche_Sortie>>)Serializer.ReadObject(fs);
                    Liste_Eleve = contenu.Item1;
                    Liste_Club = contenu.Item2;
                    Liste_Sortie = contenu.Item3;
                }
            }
            else
            {
                Liste_Eleve = new List<Fiche_Eleve>();
                Liste_Club = new List<Fiche_Club>();
                Liste_Sortie = new List<Fiche_Sortie>();
            }

            string folder = GetPath(FolderPhoto);
            // Keeps file names only, without their folder, and gives an empty list when the folder
            // does not exist.
            PathsPhoto = Directory.Exists(folder) ? Directory.GetFiles(folder).Select(Path.GetFileName).ToList() : new List<string>();
            Loaded = true;
        }

        public static void SaveDataBase()
        {
            // FileMode.Create replaces any existing file.
            using (FileStream fs = new FileStream(GetPath(FileDataBase), FileMode.Create))
            {
                Serializer.WriteObject(fs, Tuple.Create(Liste_Eleve, Liste_Club, Liste_Sortie));
            }
        }
    }
}
