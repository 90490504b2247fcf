/*
 * Builds batches of made-up patients, or users each with one examiner, and passes every full batch
 * to the matching creator for insertion. Both generators fill a fixed-size array, insert it when
 * its last slot is filled, then start a new array, so the database is written once per commitToDb
 * entries. Names come from GetRandomName, which picks from two static name lists and keeps its
 * last picks in shared static fields.
 */
using System;
using Bralera.DataProvider.TaldeTec.Model;
using Bralera.DataProvider.TaldeTec.Patient;
using Bralera.DataProvider.TaldeTec.User;

namespace Bralera.DataProvider.TaldeTec.Tools
{
    static class TaldeTecRandomDataGenerator
    {
        /// <summary>
        /// One generator is shared by all calls, so names and dates keep drawing from a single
        /// sequence.
        /// </summary>
        private static readonly Random rnd = new Random();
        private static int index1 = 0;
        private static int index2 = 0;
        private static int index3 = 0;
        private static string[] names1 = new string[]
        {
            "Maggie",
            "Penny",
            "Saya",
            "Princess",
            "Abby",
            "Laila",
            "Sadie",
            "Olivia",
            "Starlight",
            "Talla",
            "Wick",
        };

        private static string[] names2 = new string[]
        {
            "Rufus",
            "Bear",
            "Dakota",
            "Fido",
            "Vanya",
            "Samuel",
            "Koani",
            "Volodya",
            "Prince",
            "Yiska",
            "Vladimir",
        };

        public static void GenerateRandomPatients(PatientCreator patientCreator, int totalEntries, int commitToDb)
        {
            var newPatients = new IPatient[commitToDb];
            // j counts entries already handed to the creator, so i - j is the slot in the current
            // batch; with commitToDb 100, i = 99 fills slot 99, triggers the insert and sets j to
            // 100, and i = 100 then goes to slot 0.
            var j = 0;
            for (var i = 0; i < totalEntries; ++i)
            {
                var randomName = GetRandomName();
                // Days stop at 28 so the date is valid in every month, and years run from 1970 to
                // 2021 because the upper bound of Next is exclusive. Gender cycles through the
                // values 0, 1 and 2 in order of i.
                var taldeTecPatient = new TaldeTecPatient
                {
                    FirstName = randomName.firstName,
                    LastName = randomName.lastName,
                    BirthDate = new DateTime(
                        year: rnd.Next(1970, 2022),
                        month: rnd.Next(1, 13),
                        day: rnd.Next(1, 29)),
                    Gender = (Gender) (i % 3),
                };
                newPatients[i - j] = taldeTecPatient;

                if (i - j == commitToDb - 1)
                {
                    j += commitToDb;
                    patientCreator.Insert(newPatients);
                    newPatients = new IPatient[commitToDb];
                }
            }
        }

        public static void GenerateRandomUsers(
            UserCreator userCreator, int totalEntries, int commitToDb)
        {
            var newUsers = new IUser[commitToDb];
            var j = 0;
            for (var i = 0; i < totalEntries; ++i)
            {
                var randomName = GetRandomName();

                // The examiner gets the same names as its user.
                var taldeTecExaminer = new TaldeTecExaminer
                {
                    Name = randomName.firstName,
                    UserName = randomName.lastName,

                };

                var taldeTecUser = new TaldeTecUser
                {
                    Name = randomName.firstName,
                    UserName = randomName.lastName,
                    AmpliExaminers = new TaldeTecExaminer[]
                    {
                        taldeTecExaminer,
                    }
                };
                newUsers[i - j] = taldeTecUser;

                if (i - j == commitToDb - 1)
                {
                    j += commitToDb;
                    userCreator.Insert(newUsers);
                    newUsers = new IUser[commitToDb];
                }
            }
        }

        private static (string firstName, string lastName) GetRandomName()
        {
            // The display name pairs one entry from each list; the user name joins the first-list
            // entry with a number from 0 to 9999, so two calls can yield the same user name.
            index1 = rnd.Next(names1.Length);
            index2 = rnd.Next(names2.Length);
            index3 = rnd.Next(10000);
            var firstName = $"{names1[index1]} {names2[index2]}";
            var lastName = $"{names1[index1]}{index3}";

            return (firstName, lastName);
        }
    }
}
