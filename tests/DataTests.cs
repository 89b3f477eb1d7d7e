/*
 * Checks the data model against the static DataBase. Each test replaces the lists it needs. The
 * Fiche_Eleve constructor reads DataBase.Liste_Eleve to choose an ID, so every test that creates
 * pupils depends on that shared state.
 */
using PrivaNix.Data;
using System;
using System.Collections.Generic;
using Xunit;

namespace PrivaNix.Tests
{
    /// <summary>
    /// xUnit does not run tests of the same collection in parallel, which keeps these tests from
    /// replacing the static lists while another test is using them.
    /// </summary>
    [Collection("DataBase")]
    public class DataTests
    {
        [Fact]
        public void SaveAndReloadKeepPupilsTheSameObjects()
        {
            // Starting from empty lists makes the IDs predictable. The first pupil gets 0 and the
            // second gets 1.
            DataBase.Liste_Eleve = new List<Fiche_Eleve>();
            DataBase.Liste_Club = new List<Fiche_Club>();
            DataBase.Liste_Sortie = new List<Fiche_Sortie>();
            // The object initializer runs after the constructor, so the ID is computed from the
            // list as it is before Add.
            Fiche_Eleve marie = new Fiche_Eleve { Nom = "DUPONT", Prenom = "Marie", Cl_Niveaux = 4, Cl_Groupe = 2 };
            DataBase.Liste_Eleve.Add(marie);
            DataBase.Liste_Eleve.Add(new Fiche_Eleve { Nom = "ROUX", Prenom = "Jade" });
            Fiche_Club club = new Fiche_Club { Nom = "Echecs" };
            club.Horaire.Creneaux.Add(new Creneau { Jour = Jour.Mardi, Hdebut = 12, Hfin = 13 });
            club.Adherent.Add(marie);
            DataBase.Liste_Club.Add(club);
            Fiche_Sortie sortie = new Fiche_Sortie { Nom = "Musée", Participation = 12.5 };
            sortie.AddParticipant(marie);
            // Replaces the unpaid entry that AddParticipant created with a paid one.
            sortie.Reglements[marie] = Tuple.Create(12.5, Payment.Cheque, true);
            DataBase.Liste_Sortie.Add(sortie);

            // Writes DataBase.xml next to the assembly that holds DataBase, then reads it back.
            DataBase.SaveDataBase();
            DataBase.LoadDataBase();

            Assert.True(DataBase.Loaded);
            Fiche_Eleve lu = DataBase.Liste_Eleve[0];
            // Loading builds new objects rather than returning the ones that were saved.
            Assert.NotSame(marie, lu);
            Assert.Equal("4°2", lu.GetFullClasse());
            Assert.Equal(1, DataBase.Liste_Eleve[1].ID);
            // The club member is the loaded pupil object itself, not a copy, because references
            // are preserved.
            Assert.Same(lu, DataBase.Liste_Club[0].Adherent[0]);
            // Mdebut and Mfin default to 0, which gives "12h00-13h00".
            Assert.Equal("Mardi 12h00-13h00", DataBase.Liste_Club[0].Horaire.ToString());
            Fiche_Sortie s = DataBase.Liste_Sortie[0];
            Assert.Same(lu, s.Participant[0]);
            // Fiche_Eleve does not override Equals, so this dictionary lookup succeeds only
            // because the key is the same loaded object.
            Assert.Equal(Tuple.Create(12.5, Payment.Cheque, true), s.Reglements[lu]);
        }

        [Fact]
        public void NewPupilTakesAnUnusedID()
        {
            // The IDs from the constructors are overwritten by the initializers. The maximum is 7,
            // so the next pupil gets 8.
            DataBase.Liste_Eleve = new List<Fiche_Eleve> { new Fiche_Eleve { ID = 7 }, new Fiche_Eleve { ID = 3 } };
            Assert.Equal(8, new Fiche_Eleve().ID);
        }

        [Fact]
        public void ParticipantsAndPaymentsStayInStep()
        {
            Fiche_Sortie sortie = new Fiche_Sortie();
            Fiche_Eleve f = new Fiche_Eleve();
            // Adding directly leaves f in Participant with no payment entry. AddParticipant then
            // adds only the entry, and the second call changes nothing.
            sortie.Participant.Add(f);
            sortie.AddParticipant(f);
            sortie.AddParticipant(f);
            Assert.Single(sortie.Participant);
            Assert.Equal(Tuple.Create(0.0, Payment.Aucun, false), sortie.Reglements[f]);

            sortie.RemoveParticipant(f);
            Assert.Empty(sortie.Participant);
            Assert.Empty(sortie.Reglements);
        }

        [Fact]
        public void SlotIsOpenFromItsStartUntilItsEnd()
        {
            Horaire h = new Horaire();
            h.Creneaux.Add(new Creneau { Jour = Jour.Lundi, Hdebut = 10, Mdebut = 0, Hfin = 11, Mfin = 30 });
            // The slot runs from 600 to 690 minutes. 10h00 is 600 and counts as inside, and 11h15
            // is 675, which is below 690.
            Assert.True(h.Open(Jour.Lundi, 10, 0));
            Assert.True(h.Open(Jour.Lundi, 11, 15));
            // 11h30 is 690, and the end is excluded.
            Assert.False(h.Open(Jour.Lundi, 11, 30));
            Assert.False(h.Open(Jour.Mardi, 10, 15));
        }

        [Fact]
        public void PupilDaysGatherTheSlotsOfAllItsClubs()
        {
            Fiche_Eleve f = new Fiche_Eleve();
            Fiche_Club echecs = new Fiche_Club { Nom = "Echecs", Adherent = { f } };
            Fiche_Club theatre = new Fiche_Club { Nom = "Theatre", Adherent = { f } };
            Creneau lundiTard = new Creneau { Jour = Jour.Lundi, Hdebut = 14, Hfin = 15 };
            Creneau lundiTot = new Creneau { Jour = Jour.Lundi, Hdebut = 10, Hfin = 11, Mfin = 30 };
            Creneau jeudi = new Creneau { Jour = Jour.Jeudi, Hdebut = 12, Hfin = 13 };
            echecs.Horaire.Creneaux.AddRange(new[] { lundiTard, jeudi });
            theatre.Horaire.Creneaux.Add(lundiTot);
            // The club without members, placed in the middle, checks that non-member clubs are
            // skipped while database order is kept.
            DataBase.Liste_Club = new List<Fiche_Club> { echecs, new Fiche_Club(), theatre };

            Assert.Equal(new[] { echecs, theatre }, f.GetClubs());
            List<Creneau>[] emploi = f.GetEmploiDuTemp_Concat();
            // lundiTot comes first even though it belongs to the later club, because Concat sorts
            // by day and then by start time.
            Assert.Equal(new[] { lundiTot, lundiTard }, emploi[(int)Jour.Lundi]);
            Assert.Equal(new[] { jeudi }, emploi[(int)Jour.Jeudi]);
            Assert.Empty(emploi[(int)Jour.Mardi]);
            Assert.Equal("Lundi 10h00-11h30|14h00-15h00\nJeudi 12h00-13h00", Horaire.Concat(new List<Horaire> { echecs.Horaire, theatre.Horaire }).ToString());
        }

        [Fact]
        public void SortKeysKeepClassesTogetherInLevelOrder()
        {
            List<Fiche_Eleve> eleves = new List<Fiche_Eleve>
            {
                new Fiche_Eleve { Nom = "A", Cl_Niveaux = 3, Cl_Groupe = 1 },
                new Fiche_Eleve { Nom = "B", Cl_Niveaux = 6, Cl_Groupe = 2 },
                new Fiche_Eleve { Nom = "C", Cl_Niveaux = 6, Cl_Groupe = 1, Cl_Complement = "A" },
                new Fiche_Eleve { Nom = "D", Cl_Niveaux = 6, Cl_Groupe = 1 },
                new Fiche_Eleve { Nom = "E", Cl_Niveaux = 6, Cl_Groupe = 1 },
            };
            // The keys are A(-3,1), B(-6,2), C(-6,1,"A") and D, E(-6,1,""). Level 6 sorts first,
            // then group 1, where the empty complement puts D and E before C, then B, then A.
            eleves.Sort((x, y) => x.GetClasseCompare().CompareTo(y.GetClasseCompare()));
            Assert.Equal("DECBA", string.Concat(eleves.ConvertAll(x => x.Nom)));
            // Only the negated level and the name are compared. B, C, D and E share -6 and sort by
            // name, and A with -3 comes last.
            eleves.Sort((x, y) => x.GetNiveauCompare().CompareTo(y.GetNiveauCompare()));
            Assert.Equal("BCDEA", string.Concat(eleves.ConvertAll(x => x.Nom)));
        }

        [Fact]
        public void FullClasseSplitsBackAsTheImportReadsIt()
        {
            Fiche_Eleve f = new Fiche_Eleve { Cl_Niveaux = 4, Cl_Groupe = 2, Cl_Complement = "Bilangue" };
            // Splitting on '°' and space gives level, group and complement.
            string[] parts = f.GetFullClasse().Split(new char[] { '°', ' ' });
            Assert.Equal(new[] { "4", "2", "Bilangue" }, parts);
            // Two-digit groups are kept whole.
            Assert.Equal("6°10", new Fiche_Eleve { Cl_Niveaux = 6, Cl_Groupe = 10 }.GetFullClasse());
        }
    }
}
