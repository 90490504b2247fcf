using System;
using Bralera.DataProvider;
using ObdeVex.Model;

namespace ObdeVex.Modules.Common.Model
{
    /// <summary>
    /// A test as the program holds it while it is shown, edited and saved: the stored test record
    /// (<see cref="Data"/>) with what was read from it and the patient, session and examiner it
    /// belongs to. Tests are told apart by reference.
    /// </summary>
    public class StagingTest
    {
        /// <summary>
        /// The serialized test record.
        /// </summary>
        public byte[] Data { get; set; }

        public DateTime Date { get; set; }

        public IExaminer Examiner { get; set; }

        public int Id { get; set; }

        /// <summary>
        /// True for a test loaded from the database or already saved; such a test is not edited.
        /// </summary>
        public bool IsReadOnly { get; set; }

        public bool IsTestComplete { get; set; }

        public string Name { get; set; }

        public IPatient Patient { get; set; }

        /// <summary>
        /// The session the test is saved into.
        /// </summary>
        public ISession Session { get; set; }

        public TestSourceType TestSourceType { get; set; }

        public TestType TestType { get; set; }
    }
}
