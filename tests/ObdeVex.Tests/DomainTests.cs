/*
 * Checks the domain model in memory and after an AMF3 round trip: the two-sided links between
 * patients, sessions, records, employments, addresses and tags, the age rule, and the externalizer
 * that fills an object from a DataInput stream. Each test builds a small graph from scratch. It
 * then either changes one end of a link and reads the other end, or writes the graph with
 * DataOutput and reads it back through RoundTrip. No state is shared between tests.
 */
using System;
using System.IO;
using System.Linq;
using FluorineFx.AMF3;
using ObdeVex.Domain;
using ObdeVex.Util;
using Xunit;

namespace ObdeVex.Tests
{
    public class DomainTests
    {
        [Fact]
        public void SessionsAndRecordsKeepBothSidesLinked()
        {
            Patient p1 = new Patient();
            Patient p2 = new Patient();
            Session s = new Session();

            // Setting the session's patient also adds the session to that patient's list; setting
            // it again moves the session instead of leaving it in both lists.
            s.Patient = p1;
            Assert.Contains(s, p1.Sessions);

            s.Patient = p2;
            Assert.DoesNotContain(s, p1.Sessions);
            Assert.Contains(s, p2.Sessions);

            // AddSession on the other end takes the session back from p2 as well, so the link
            // stays single whichever end changes it.
            p1.AddSession(s);
            Assert.Same(p1, s.Patient);
            Assert.DoesNotContain(s, p2.Sessions);

            // A session already moved away keeps its new patient.
            p2.RemoveSession(s);
            Assert.Same(p1, s.Patient);
            // Removing the session from its current owner clears the back reference to null.
            p1.RemoveSession(s);
            Assert.Null(s.Patient);

            Session s2 = new Session();
            Test test = new Test();
            s.AddRecord(test);
            Assert.Same(s, test.Session);

            // Records follow the same rule: reassigning Session empties the old session's list and
            // fills the new one.
            test.Session = s2;
            Assert.Empty(s.Records);
            Assert.Contains(test, s2.Records);

            s2.RemoveRecord(test);
            Assert.Null(test.Session);
            Assert.Empty(s2.Records);
        }

        [Fact]
        public void EmploymentsAndAddressesPointBackAtThePatient()
        {
            Patient p = new Patient();
            Company company = new Company { Name = "Acme" };
            Site site = new Site { Name = "North" };
            company.AddSite(site);

            // The employment is given only the site, and Company is expected to come from the
            // company that owns the site, so AddSite has to run first.
            Employment e = new Employment { Organisation = site };
            p.AddEmployment(e);
            Assert.Same(p, e.Patient);
            Assert.Same(company, e.Company);
            Assert.Same(site, company.GetSite("North"));
            // ToString joins the company name and the site name with a slash.
            Assert.Equal("Acme/North", site.ToString());

            p.RemoveEmployment(e);
            Assert.Null(e.Patient);
            Assert.Empty(p.Employments);

            PatientAddress home = new PatientAddress { Type = AddressType.Home, City = "York" };
            p.AddAddress(home);
            Assert.Same(p, home.Patient);
            Assert.Same(home, p.GetAddress(AddressType.Home));
            // GetAddress returns null rather than throwing when the patient has no address of that
            // type.
            Assert.Null(p.GetAddress(AddressType.Correspondence));
        }

        [Fact]
        public void TagsAreMadeOnlyForNonEmptyValues()
        {
            Patient p = new Patient();

            // An empty value reads back as set but creates no Tag object.
            p.Tag1 = "";
            Assert.Equal("", p.Tag1);
            Assert.Empty(p.Tags);

            p.Tag1 = "blue";
            p.Tag3 = "red";
            // Each Tag is told apart by TypeId (TAG_1 for Tag1) and points back to the patient
            // through Item.
            Tag tag = p.Tags.Single(t => t.TypeId == Patient.TAG_1);
            Assert.Equal("blue", tag.TagData);
            Assert.Same(p, tag.Item);
            Assert.Equal("", p.Tag2);
            Assert.Equal("red", p.Tag3);

            // Blanking an existing tag does not remove it: Tag1 reads back empty, but both Tag
            // objects stay in the list.
            p.Tag1 = "";
            Assert.Equal("", p.Tag1);
            Assert.Equal(2, p.Tags.Count);
        }

        [Fact]
        public void AgeCountsCompletedYearsAndNeedsADateOfBirth()
        {
            Patient p = new Patient();
            // With no DOB, GetAge throws; Assert.Throws only passes for exactly Exception, not for
            // a subclass.
            Assert.Throws<Exception>(() => p.GetAge(new DateTime(2024, 5, 10)));

            p.DOB = new DateTime(2000, 5, 10);
            // Only completed years count. The day before the birthday gives 23, and the birthday
            // itself at 08:00 gives 24, so the time of day does not hold the count back.
            Assert.Equal(23, p.GetAge(new DateTime(2024, 5, 9)));
            Assert.Equal(24, p.GetAge(new DateTime(2024, 5, 10, 8, 0, 0)));
        }

        [Fact]
        public void PatientGraphComesBackFromAmf3()
        {
            // Every kind of link is in one graph, so the round trip has to restore back references
            // as well as plain values.
            Patient p = new Patient
            {
                Title = "Dr",
                FirstName = "Ann",
                LastName = "Lee",
                Active = false,
                NHSNumber = "943 476 5919",
                PatientNumber = "P-17",
                Gender = Gender.Female,
                DOB = new DateTime(1980, 2, 29),
                ContactDetails = new ContactDetails { Email = "ann@example.org", Mobile = "07700 900123" },
            };
            p.Tag2 = "left-handed";
            p.AddAddress(new PatientAddress { Type = AddressType.Home, Address1 = "1 High St", Postcode = "YO1 1AA" });
            Company company = new Company { Name = "Acme" };
            company.AddSite(new Site { Name = "North" });
            p.AddEmployment(new Employment { Organisation = company.GetSite("North"), Position = "Welder" });
            Session session = new Session { Date = new DateTime(2024, 3, 5, 10, 30, 0), Notes = "first", Status = "Open" };
            session.Patient = p;
            // The value 250 checks that a byte above 127 comes back unchanged.
            Test test = new Test { Data = new byte[] { 1, 2, 250 } };
            session.AddRecord(test);

            Patient r = RoundTrip(p);

            // A new graph comes back, but Id and Version are carried over, so after reading,
            // identity rests on Id rather than on reference.
            Assert.NotSame(p, r);
            Assert.Equal(p.Id, r.Id);
            Assert.Equal(p.Version, r.Version);
            // ToString gives the last name, a comma, the first name, then the title in brackets.
            Assert.Equal("Lee, Ann (Dr)", r.ToString());
            Assert.False(r.Active);
            Assert.Equal("943 476 5919", r.NHSNumber);
            Assert.Equal("P-17", r.PatientNumber);
            Assert.Equal(Gender.Female, r.Gender);
            Assert.Equal(new DateTime(1980, 2, 29), r.DOB);
            Assert.Equal("ann@example.org", r.ContactDetails.Email);
            Assert.Equal("07700 900123", r.ContactDetails.Mobile);
            Assert.Equal("left-handed", r.Tag2);
            // Only Tag2 was set, so there is exactly one Tag, and its Item must be the patient
            // that was read, not the original.
            Assert.Same(r, r.Tags.Single().Item);

            PatientAddress home = r.GetAddress(AddressType.Home);
            Assert.Equal("1 High St", home.Address1);
            Assert.Equal("YO1 1AA", home.Postcode);
            Assert.Same(r, home.Patient);

            Employment job = r.Employments.Single();
            Assert.Same(r, job.Patient);
            Assert.Equal("Welder", job.Position);
            Assert.Equal("Acme/North", job.Site.ToString());
            // The site reached through the employment and the site found by name on its company
            // are one instance, so shared objects are read only once.
            Assert.Same(job.Site, job.Company.GetSite("North"));

            Session rs = r.Sessions.Single();
            Assert.Equal(session.Id, rs.Id);
            Assert.Same(r, rs.Patient);
            Assert.Equal(new DateTime(2024, 3, 5, 10, 30, 0), rs.Date);
            Assert.Equal("first", rs.Notes);
            Assert.Equal("Open", rs.Status);
            // RecallDate was never set and reads back as null.
            Assert.Null(rs.RecallDate);

            // The record comes back as the concrete Test type, so the stream keeps the subclass.
            Test rt = Assert.IsType<Test>(rs.Records.Single());
            Assert.Equal(test.Id, rt.Id);
            Assert.Same(rs, rt.Session);
            Assert.Equal(new byte[] { 1, 2, 250 }, rt.Data);
        }

        [Fact]
        public void NewPatientWithoutTagsComesBackFromAmf3()
        {
            // A fresh patient has no tags, and reading it must not create any; the defaults Active
            // true and Gender NotSpecified must also survive.
            Patient r = RoundTrip(new Patient());

            Assert.Empty(r.Tags);
            Assert.Equal(Gender.NotSpecified, r.Gender);
            Assert.True(r.Active);
        }

        [Fact]
        public void SimpleExternalizerSetsEnumProperties()
        {
            // The two strings are written in the order Fitting declares Ear and Note, and the test
            // expects them to be assigned in that same order.
            MemoryStream stream = new MemoryStream();
            DataOutput output = new DataOutput(stream);
            output.WriteObject("Right");
            output.WriteObject("ear mould");
            stream.Position = 0;

            Fitting fitting = new Fitting();
            SimpleExternalizer.ReadExternal(new DataInput(stream), fitting);

            // The string Right is parsed into the Ear enum value, while Note takes its string as
            // it is.
            Assert.Equal(Ear.Right, fitting.Ear);
            Assert.Equal("ear mould", fitting.Note);
        }

        [Fact]
        public void ModuleSettingsComeBackFromAmf3()
        {
            AVModule module = new AVModule();
            // The settings point back at their module, a cycle that the round trip has to get
            // through.
            module.CurrentSettings = new AVModuleSettings { Module = module, Data = new byte[] { 7, 0, 200 } };

            Assert.Equal(new byte[] { 7, 0, 200 }, RoundTrip(module).CurrentSettings.Data);
        }

        /// <summary>
        /// A minimal Item with one enum property and one string property, the two kinds of value
        /// SimpleExternalizer is checked on.
        /// </summary>
        public class Fitting : Item
        {
            public Ear Ear { get; set; }
            public string Note { get; set; }
        }

        /// <summary>
        /// Writes the value to a fresh stream, rewinds it and reads it back; without the rewind,
        /// ReadObject would start at the end and find nothing.
        /// </summary>
        private static T RoundTrip<T>(T value)
        {
            MemoryStream stream = new MemoryStream();
            new DataOutput(stream).WriteObject(value);
            stream.Position = 0;
            return (T)new DataInput(stream).ReadObject();
        }
    }
}
