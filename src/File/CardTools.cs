/*
 * Card layout options: which fields a card shows, with or without photo, club and schedule, and
 * whether it prints front only, front-back or with an inside.
 */
using System.IO;
using System.Windows;
using System.Windows.Threading;
using Xceed.Wpf.Toolkit;

namespace PrivaNix.File
{
    public enum CardInfo { PHOTO_NOM_PRENOM_CLASSE, PHOTO_NOM_PRENOM_CLASSE_CLUB, PHOTO_NOM_PRENOM_CLASSE_CLUB_HORAIRE, PHOTO_NOM_PRENOM_CLASSE_HORAIRE, NOM_PRENOM_CLASSE, NOM_PRENOM_CLASSE_CLUB, NOM_PRENOM_CLASSE_CLUB_HORAIRE, NOM_PRENOM_CLASSE_HORAIRE }
    public enum CardType { FRONT_ONLY, FRONT_BACK, FRONT_BACK_INSIDE }
}
