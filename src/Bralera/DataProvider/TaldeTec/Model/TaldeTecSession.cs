/*
 * Session entity that links tests, an examiner and a patient, and exposes them through the
 * ISession interface. The interface-typed Examiner and Tests properties wrap the concrete
 * AmpliExaminer and AllTests members and cast on assignment. The examiner constructor also copies
 * the examiner's Id into the ExaminerId key. Equality compares sessions by Id.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralera.DataProvider.TaldeTec.Model
{
    using System.Collections.Generic;

    [Table("Sessions")]
    public class TaldeTecSession : TaldeTecObject, ISession
    {
        public TaldeTecSession()
        {
            // Assigning through the Tests setter stores a List, so AllTests starts empty rather
            // than null for AddNewTest.
            Tests = new List<TaldeTecTest>();
            CreateDate = DateTime.Now;
        }

        public TaldeTecSession(IExaminer examiner)
        {
            Tests = new List<TaldeTecTest>();
            Examiner = examiner;
            CreateDate = DateTime.Now;

            // The Examiner setter throws for anything but a TaldeTecExaminer, so this cast
            // succeeds whenever construction reaches it.
            var taldeTecExaminer = examiner as TaldeTecExaminer;
            if (taldeTecExaminer != null)
                ExaminerId = taldeTecExaminer.Id;
        }

        public ICollection<TaldeTecTest> AllTests { get; set; }

        [ForeignKey("ExaminerId")]
        public virtual TaldeTecExaminer AmpliExaminer { get; set; }

        public string Description { get; set; }
        
        /// <summary>
        /// Accepts only an TaldeTecExaminer. Any other value, including null, throws
        /// ArgumentException.
        /// </summary>
        public IExaminer Examiner
        {
            get
            {
                return AmpliExaminer;
            }
            set
            {
                var taldeTecExaminer = value as TaldeTecExaminer;
                if (taldeTecExaminer != null)
                    AmpliExaminer = taldeTecExaminer;
                else
                    throw new ArgumentException("Examiner type must be the type - TaldeTecExaminer");
            }
        }

        /// <summary>
        /// Nullable key named by the ForeignKey attribute on AmpliExaminer, so a session can exist
        /// without an examiner.
        /// </summary>
        public int? ExaminerId { get; set; }
        public string Image { get; set; }
        public Guid ModuleId { get; set; }
        public string Name { get; set; }

        [ForeignKey("PatientId")]
        public virtual TaldeTecPatient Patient { get; set; }
        /// <summary>
        /// Nullable key for Patient, named by its ForeignKey attribute.
        /// </summary>
        public int? PatientId { get; set; }
        /// <summary>
        /// Views AllTests as ITest. The setter casts, so any value that is not an
        /// ICollection&lt;TaldeTecTest&gt; throws InvalidCastException, and null sets AllTests to
        /// null.
        /// </summary>
        public IEnumerable<ITest> Tests
        {
            get { return AllTests; }
            set { AllTests = (ICollection<TaldeTecTest>)value; }
        }

        public static bool operator !=(TaldeTecSession left, TaldeTecSession right)
        {
            return !(left == right);
        }

        public static bool operator ==(TaldeTecSession left, TaldeTecSession right)
        {
            // ReferenceEquals avoids calling this operator recursively; two nulls are equal, and
            // one null is unequal before Id is read.
            if (ReferenceEquals(left, right))
                return true;
            if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
                return false;
            // Distinct instances with equal Id, say both 5, compare equal.
            return left.Id == right.Id;
        }

        /// <summary>
        /// A test that is not an TaldeTecTest is skipped without error.
        /// </summary>
        public void AddNewTest( ITest test)
        {
            var taldeTecTest = test as TaldeTecTest;
            if (taldeTecTest != null)
                AllTests.Add(taldeTecTest);
        }
    }
}
