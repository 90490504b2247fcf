/*
 * Turns a CSV export of Audibase rows into patients with addresses, employment and test sessions,
 * and saves them through the Database property, which must be set first. ImportFromFile reads
 * every row into a list with CsvHelper, then ImportRecords builds and saves one patient per row,
 * logging and skipping a row whose build or save throws. MakePatient does the per-row work: it
 * reuses a patient found by number, finds or creates the company, site and department through
 * MakeEmployment, MakeOrganisation and MakeDepartment, and attaches a session holding the
 * audiogram from MakeTest and an optional questionnaire record. The company is saved during that
 * work, before the patient, so company, site and department changes stay saved even when a later
 * step fails the row.
 */
using ObdeVex.Common.Tools;
using ObdeVex.Domain;
using ObdeVex.Model.Audiometry;
using ObdeVex.Model.Audiometry.Factories;
using ObdeVex.Model.Services;
using CsvHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using System.Xml;

namespace ObdeVex.Model.Audiometry
{
    public class AudibaseImporter : IAudibaseImporter
    {
        /// <summary>
        /// Logger named after this class; it records the rows that fail to import.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Every patient lookup, company lookup and save goes through this, so it must be assigned
        /// before ImportFromFile or ImportRecords is called.
        /// </summary>
        public DatabaseManager Database { get; set; }

        public void ImportFromFile(string fileName, Progress<int> prog)
        {
            var sr = new StreamReader(fileName);
            // The first line is the header: CsvHelper reads it and the class map binds the
            // columns by their header names.
            using (var _csv = new CsvReader(sr, System.Globalization.CultureInfo.InvariantCulture))
            {
                _csv.Configuration.RegisterClassMap<AudibaseRecord>();
                // ToList reads the whole file before any row is built, so a CSV read or mapping
                // error in any row throws out of ImportFromFile before a single patient is saved.
                var data = _csv.GetRecords<AudibaseRecord>().ToList();
                ImportRecords(data, prog);
            }
        }


        private ToneReading CreateToneReading(uint freq, string val)
        {
            if (string.IsNullOrEmpty(val))
            {
                return null;
            }
            try
            {
                double? decibels = GetDecibels(val);
                var tr = new ToneReading(ToneSpeechReadingType.AC, decibels, freq, false, null, BsaMaskingRuleType.Regular);
                return tr;
            }
            catch (Exception e)
            {
                freq = 0;
                return null;
            }
        }

        /// <summary>
        /// Returns null instead of throwing when the text is not a number, so an empty cell becomes
        /// a missing reading. NumberStyles.Any with the invariant culture also accepts signs,
        /// thousands separators and exponents, so "-10" gives -10 and "1,000" gives 1000.
        /// </summary>
        private double? GetDecibels(string val)
        {
            double? decibels = null;
            double dbVal;
            if (double.TryParse(val, NumberStyles.Any, CultureInfo.InvariantCulture, out dbVal))
            {
                decibels = dbVal;
            }
            return decibels;
        }

        /// <summary>
        /// MakeOrganisation always returns a Site, so for rows from this importer the company is
        /// reached through the site's Company.
        /// </summary>
        private Company GetCompany(OrganisationalItem organisation)
        {
            if (organisation is Company)
            {
                return organisation as Company;
            }
            else
            {
                return ((Site)organisation).Company;
            }
        }

        /// <summary>
        /// Looks up the department by an exact, case-sensitive name match. When none matches, it
        /// adds a new one to the company and saves the company at once.
        /// </summary>
        private Department MakeDepartment(Company organisation, string deptUnit)
        {
            var dept = organisation.Departments.FirstOrDefault(d1 => d1.Name.Equals(deptUnit));
            if (dept == null)
            {
                dept = new Department();
                dept.Company = organisation;
                dept.Name = deptUnit;
                organisation.Departments.Add(dept);
                Database.Save(organisation);
            }
            return dept;
        }

        /// <summary>
        /// Builds a new Employment for every row, even when the patient already exists.
        /// </summary>
        private Employment MakeEmployment(Patient p, AudibaseRecord record)
        {
            var empl = new Employment();
            empl.Organisation = MakeOrganisation(record.Company, record.Location);

            empl.Position = record.PositionRank;
            // DateTime.Parse uses the current culture and throws on text it cannot read, which
            // fails the whole row in ImportRecords. ParseDate behaves differently and returns null
            // instead.
            if (record.DateJoined != string.Empty) empl.StartDate = DateTime.Parse(record.DateJoined);
            if (record.DateLeft != string.Empty) empl.EndDate = DateTime.Parse(record.DateLeft);
            if (record.LeavingReason != string.Empty) empl.LeavingReason = record.LeavingReason;


            var comp = GetCompany(empl.Organisation);
            empl.Department = MakeDepartment(comp, record.DeptUnit);
            return empl;
        }

        /// <summary>
        /// Finds the company by name, or creates it when none is found, then finds or creates the
        /// site for the location. The company is saved on every call, even when nothing was added,
        /// and the site is returned.
        /// </summary>
        private OrganisationalItem MakeOrganisation(string company, string location)
        {
            var comp = Database.GetCompanyAndDetails(company);
            if (comp == null)
            {
                comp = new Company();
                comp.Name = company;
            }
            var site = comp.GetSite(location);
            if (site == null)
            {
                site = new Site();
                site.Name = location;
                comp.AddSite(site);             
            }
            Database.Save(comp);
            return site;
        }

        /// <summary>
        /// The questionnaire record carries only its title; no answers from the row are copied into
        /// it.
        /// </summary>
        private Test MakeQuestionRecord(AudibaseRecord record)
        {
            var sr = new Test();
            sr.Title = "Questionnaire";

            return sr;
        }

        /// <summary>
        /// Returns null when neither an audiogram nor a questionnaire was added, so MakePatient
        /// attaches no empty session.
        /// </summary>
        private Session MakeSession(Patient p, AudibaseRecord record)
        {
            Session sess = new Session();
            // The test date and time columns are joined with a space and parsed together. A bad
            // value throws here, before MakeTest parses the same text again.
            sess.Date = DateTime.Parse(record.LastTest + " " + record.TimeofTest);
            sess.RecallDate = ParseDate(record.RecallData);
            sess.Status = record.Status;

            var n = 0;
            Test test = MakeTest(record);
            if (test != null)
            {
                sess.AddRecord(test);
                n++;
            }
            if (record.HasQuestionnaire)
            {
                Test qrec = MakeQuestionRecord(record);
                if (qrec != null)
                {
                    sess.AddRecord(qrec);
                    n++;
                }
            }
            if (n == 0)
            {
                return null;
            }
            return sess;
        }

        /// <summary>
        /// Reads nine air-conduction thresholds per ear, at 250 Hz to 8000 Hz, each through
        /// GetDecibels, so a blank or non-numeric cell gives a null reading rather than an error.
        /// </summary>
        private Test MakeTest(AudibaseRecord record)
        {
            Test tr = new Test();

            var d = DateTime.Parse(record.LastTest + " " + record.TimeofTest);
            var examiner = record.Examiner;
            var cdate = ParseDate(record.Calibrated);
            var leftairconduction250 = GetDecibels(record.L_250Hz);
            var leftairconduction500 = GetDecibels(record.L_500Hz);
            var leftairconduction1000 = GetDecibels(record.L_1KHz);
            var leftairconduction1500 = GetDecibels(record.L_1k5Hz);
            var leftairconduction2000 = GetDecibels(record.L_2kHz);
            var leftairconduction3000 = GetDecibels(record.L_3kHz);
            var leftairconduction4000 = GetDecibels(record.L_4kHz);
            var leftairconduction6000 = GetDecibels(record.L_6kHz);
            var leftairconduction8000 = GetDecibels(record.L_8kHz);
            var rightairconduction250 = GetDecibels(record.R_250Hz);
            var rightairconduction500 = GetDecibels(record.R_500Hz);
            var rightairconduction1000 = GetDecibels(record.R_1KHz);
            var rightairconduction1500 = GetDecibels(record.R_1k5Hz);
            var rightairconduction2000 = GetDecibels(record.R_2kHz);
            var rightairconduction3000 = GetDecibels(record.R_3kHz);
            var rightairconduction4000 = GetDecibels(record.R_4kHz);
            var rightairconduction6000 = GetDecibels(record.R_6kHz);
            var rightairconduction8000 = GetDecibels(record.R_8kHz);

            var builder = new AudiometryTestBuilder()
                .WithExaminer(examiner)
                .WithDateOfTest(d)
                .HavingDeviceSettingsFromCustomData(c =>
                {
                    c.WithCalibrationDate(cdate);
                });

            builder.HavingToneReadingSet(Ear.Left, ConductionType.Air, c =>
            {
                c.HavingReading(ToneSpeechReadingType.AC, 250, r => r.WithDecibels(leftairconduction250))
                    .HavingReading(ToneSpeechReadingType.AC, 500, r => r.WithDecibels(leftairconduction500))
                    .HavingReading(ToneSpeechReadingType.AC, 1000, r => r.WithDecibels(leftairconduction1000))
                    .HavingReading(ToneSpeechReadingType.AC, 1500, r => r.WithDecibels(leftairconduction1500))
                    .HavingReading(ToneSpeechReadingType.AC, 2000, r => r.WithDecibels(leftairconduction2000))
                    .HavingReading(ToneSpeechReadingType.AC, 3000, r => r.WithDecibels(leftairconduction3000))
                    .HavingReading(ToneSpeechReadingType.AC, 4000, r => r.WithDecibels(leftairconduction4000))
                    .HavingReading(ToneSpeechReadingType.AC, 6000, r => r.WithDecibels(leftairconduction6000))
                    .HavingReading(ToneSpeechReadingType.AC, 8000, r => r.WithDecibels(leftairconduction8000));
            });

            builder.HavingToneReadingSet(Ear.Right, ConductionType.Air, c =>
            {
                c.HavingReading(ToneSpeechReadingType.AC, 250, r => r.WithDecibels(rightairconduction250))
                    .HavingReading(ToneSpeechReadingType.AC, 500, r => r.WithDecibels(rightairconduction500))
                    .HavingReading(ToneSpeechReadingType.AC, 1000, r => r.WithDecibels(rightairconduction1000))
                    .HavingReading(ToneSpeechReadingType.AC, 1500, r => r.WithDecibels(rightairconduction1500))
                    .HavingReading(ToneSpeechReadingType.AC, 2000, r => r.WithDecibels(rightairconduction2000))
                    .HavingReading(ToneSpeechReadingType.AC, 3000, r => r.WithDecibels(rightairconduction3000))
                    .HavingReading(ToneSpeechReadingType.AC, 4000, r => r.WithDecibels(rightairconduction4000))
                    .HavingReading(ToneSpeechReadingType.AC, 6000, r => r.WithDecibels(rightairconduction6000))
                    .HavingReading(ToneSpeechReadingType.AC, 8000, r => r.WithDecibels(rightairconduction8000));
            });

            AudiometryTest test = builder.Build();

            // When the built test has no reading sets, no audiogram record is returned and
            // MakeSession counts no test.
            if (!test.ReadingSets.Any())
            {
                return null;
            }

            // The audiogram is kept as the DataContract XML that AudiogramParser reads back.
            tr.Title = "Audiogram";
            // The test is stored as serialized text in Data, with the type id that marks it as a
            // test.
            tr.Data = new AudiogramParser().Serialize(test);
            tr.TypeId = StaticData.TEST_ID;

            return tr;
        }

        /// <summary>
        /// Empty text or "-" means no date. Text that cannot be parsed also gives null rather than
        /// throwing, so a bad recall or calibration date leaves the field empty without failing the
        /// row.
        /// </summary>
        private DateTime? ParseDate(string s)
        {
            if (s == string.Empty || s == "-")
            {
                return null;
            }
            else
            {
                try
                {
                    return DateTime.Parse(s);
                }
                catch (Exception e)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// A patient found by number is updated in place, and its fields are overwritten with this
        /// row's values. Any employment and session built from the row are added to the existing
        /// ones.
        /// </summary>
        public Patient MakePatient(AudibaseRecord record)
        {
            string patno = record.PatNo;
            Patient pat = Database.FindPatientByPatientNo(patno);
            if(pat == null)
            {
                pat = new Patient();
                pat.PatientNumber = record.PatNo;
            }
            // Split always returns at least one element, so FirstName is always set, and it is
            // empty when Forenames is empty.
            var names = record.Forenames.Split(' ');
            if (names.Length > 0)
            {
                pat.FirstName = names[0];
            }
            if (names.Length > 1)
            {
                // The middle name is everything after the first space, so "Anne Marie Louise"
                // gives FirstName "Anne" and MiddleName "Marie Louise".
                pat.MiddleName = record.Forenames.Substring(record.Forenames.IndexOf(' ') + 1);
            }
            pat.LastName = record.Surname;
            pat.DOB = record.DateofBirth;
            // Only the exact texts "Male" and "Female" set the gender. Any other value leaves the
            // existing patient's gender as it was.
            if (record.Sex == "Male") pat.Gender = Gender.Male;
            if (record.Sex == "Female") pat.Gender = Gender.Female;
            // An empty tag or a "-" keeps the tag already stored on the patient instead of
            // clearing it.
            if (record.F1 != string.Empty && record.F1 != "-")
            {
                pat.Tag1 = record.F1;
            }
            if (record.F2 != string.Empty && record.F2 != "-")
            {
                pat.Tag2 = record.F2;
            }
            if (record.F3 != string.Empty && record.F3 != "-")
            {
                pat.Tag3 = record.F3;
            }

            // Passes in the patient's existing residential address, if any, so that
            // MakePatientAddress overwrites it rather than creating a second one.
            if (record.HasAddress)
            {
                PatientAddress addr = pat.GetAddress(AddressType.Residential);
                pat.AddAddress(MakePatientAddress(record, addr));
            }
            var empl = MakeEmployment(pat, record);
            if (empl != null)
            {
                pat.AddEmployment(empl);
                empl.Patient = pat;
            }

            var sess = MakeSession(pat, record);
            if (sess != null)
            {
                pat.AddSession(sess);
            }
            return pat;
        }

        /// <summary>
        /// The six address columns map in order onto three address lines, city, county and
        /// postcode. The type is always set to Residential.
        /// </summary>
        public PatientAddress MakePatientAddress(AudibaseRecord record, PatientAddress pa)
        {
            if (pa == null)
            {
                pa = new PatientAddress();
            }
            pa.Address1 = record.Address1;
            pa.Address2 = record.Address2;
            pa.Address3 = record.Address3;
            pa.City = record.Address4;
            pa.County = record.Address5;
            pa.Postcode = record.Address6;
            pa.Type = AddressType.Residential;
            return pa;
        }

        /// <summary>
        /// Each row is built and saved on its own, so rows imported before a failing row stay
        /// saved.
        /// </summary>
        internal void ImportRecords(IEnumerable<AudibaseRecord> data, IProgress<int> prog)
        {
            int total = data.Count();
            int count = 1;
            foreach (var record in data)
            {
                // The counter starts at 1 and is reported before the row is processed, so the
                // third row reports 3. The same number appears in the error log.
                prog.Report(count);
                try
                {
                    var pat = MakePatient(record);
                    Database.Save(pat);
                }
                catch (Exception ex)
                {
                    // Any failure, in building or in saving, skips just that row and the loop
                    // carries on; the error is logged.
                    log.Error("Audibase row " + count + " was not imported", ex);
                }
                count++;
            }
        }
    }
}
