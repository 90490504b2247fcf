// Stand-in for the host programs that implement the SELDAVEX common database (Atlas, Noah), which
// are not here: a plain in-memory database that stores and returns what it is given.

using System;
using System.Collections.Generic;
using SELDAVEX.Common.DatabaseInterface;

namespace InMemoryCommonDatabase
{
    public class InMemorySession : ISession
    {
        private readonly InMemoryPatient patient;
        private readonly List<ITest> tests = new List<ITest>();

        public InMemorySession(InMemoryPatient patient)
        {
            this.patient = patient;
        }

        public string Name { get; set; }
        public string Description { get; set; }
        public string Image { get; set; }
        public Guid ModuleId { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime UpdateDate { get; set; }

        public IEnumerable<ITest> Tests => tests;

        /// <summary>
        /// Stores the session under its patient; saving it again keeps the one entry.
        /// </summary>
        public void Save(bool isLogging = true)
        {
            patient.Store(this);
        }

        /// <summary>
        /// A new test in this session.
        /// </summary>
        public T GetInstance<T>() where T : class
        {
            if (typeof(T) != typeof(ITest))
            {
                throw new NotSupportedException("A session makes tests only, not " + typeof(T).Name);
            }
            InMemoryTest test = new InMemoryTest { Session = this };
            tests.Add(test);
            return test as T;
        }
    }

    public class InMemoryTest : ITest
    {
        public int Id { get; set; }
        public ISession Session { get; set; }
        public string Name { get; set; }
        public byte[] Data { get; set; }
        public string PublicData { get; set; }
        public string Settings { get; set; }
        public string PathologyInfo { get; set; }
        public int EarSideId { get; set; }
        public int StatusId { get; set; }
    }

    public class InMemoryExaminer : IExaminer
    {
        public int Id { get; set; }
        public Guid UniqueId { get; set; }
        public string Name { get; set; }
        public string UserName { get; set; }
        public string Initials { get; set; }
        public string Title { get; set; }
        public string Pid { get; set; }
        public string Department { get; set; }
        public string Address { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string County { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public string Country { get; set; }
        public int CountryId { get; set; }
        public string Email { get; set; }
        public string Fax { get; set; }
        public string Telephone { get; set; }
        public string WorkEmail { get; set; }
        public string WorkMobile { get; set; }
        public string WorkPhone { get; set; }
        public string WorkPhoneDirect { get; set; }
        public string Remarks { get; set; }
        public string XmlInfo { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsEvaluator { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime UpdateDate { get; set; }
    }
}
