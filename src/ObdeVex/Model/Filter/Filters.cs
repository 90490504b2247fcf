using System;
using System.Linq;
using ObdeVex.Domain;

namespace ObdeVex.Model.Filter
{
    /// <summary>
    /// Implements a general purpose hash code calculator, such that it is
    /// easier to write <see cref="object.GetHashCode"/> methods for complex
    /// types.
    /// </summary>
    public struct HashCode
    {
        private readonly int hashCode;


        /// <summary>
        /// Initializes a new instance of the <see cref="HashCode"/> struct.
        /// </summary>
        /// <param name="hashCode">The initial hash code, generally an arbitrary
        /// prime number.</param>
        public HashCode(int hashCode)
        {
            this.hashCode = hashCode;
        }


        /// <summary>
        /// Gets the start of a hash code computation, usually prime number.
        /// </summary>
        public static HashCode Start
        {
            // 17 is the seed, and each Hash step computes previous * 31 + the code of the value.
            get { return new HashCode(hashCode:17); }
        }

        /// <summary>
        /// Implicit conversion of hash codes to ints, as the type system thinks
        /// its an always correct operation.
        /// </summary>
        /// <param name="hashCode">The hash code to convert.</param>
        /// <returns>The numeric hash code.</returns>
        public static implicit operator int(HashCode hashCode)
        {
            return hashCode.GetHashCode();
        }

        /// <summary>
        /// Computes a hash code using the specified object.
        /// </summary>
        /// <typeparam name="T">The type of value to hash.</typeparam>
        /// <param name="obj">The hash value.</param>
        /// <returns>A new hash code.</returns>
        public HashCode Hash<T>(T obj)
        {
            // Values equal to default(T) count as 0, so a null reference, null Nullable or 0 all
            // hash the same.
            int code = System.Collections.Generic.EqualityComparer<T>.Default.Equals(
                    obj, default(T)) ? 0 : obj.GetHashCode();
            // Overflow wraps, unchecked by default. For one step, 17 * 31 + 5 = 532.
            return new HashCode(hashCode:code + this.hashCode * 31);
        }

        /// <summary>
        /// Gets the computed hash code. AKA <see cref="object.GetHashCode"/>.
        /// </summary>
        /// <returns>The hash code computated.</returns>
        public override int GetHashCode()
        {
            return hashCode;
        }
    }

	public class DateRange
	{
		public bool IsEmpty
		{
			// A range with only one bound set is not empty.
			get { return !From.HasValue && !To.HasValue; }
		}
		public DateTime? From { get; set; }
		public DateTime? To { get; set; }

        public override bool Equals(object obj)
        {
            // If parameter is null or of another type, return false:
            if(obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            DateRange dr = (DateRange)obj;
            return Equals(From, dr.From) && Equals(To, dr.To);
        }

        public override int GetHashCode()
        {
            HashCode hash = HashCode.Start;
            hash = hash.Hash(From);
            hash = hash.Hash(To);
            return hash;
        }
    }

	public class EmploymentFilter
	{
		public OrganisationalItem Organisation { get; set; }
		public Department Department { get; set; }
		public string Position { get; set; }
		public DateTime? When { get; set; }

		public bool IsEmpty
		{
			get
			{
				return Equals(new EmploymentFilter());
			}
		}

        public override bool Equals(object obj) 
        {
            // If parameter is null or of another type, return false:
            if(obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            EmploymentFilter ef = (EmploymentFilter)obj;
            return Equals(Organisation, ef.Organisation) && Equals(Department, ef.Department) 
                && Equals(Position, ef.Position) && Equals(When, ef.When);
        }

        public override int GetHashCode() 
        {
            HashCode hash = HashCode.Start;
            hash = hash.Hash(Organisation);
            hash = hash.Hash(Department);
            hash = hash.Hash(Position);
            hash = hash.Hash(When);
            return hash;
        }
    }

	public class SessionFilter
	{
		public SessionFilter()
		{
			SessionDate = new DateRange();
			RecallDate = new DateRange();
		}

		public DateRange SessionDate { get; set; }
		public DateRange RecallDate { get; set; }
		public bool IsEmpty
		{
			get
			{
				// The constructor makes non-null empty ranges, so a filter whose ranges were set
				// to null does not count as empty.
				return Equals(new SessionFilter());
			}
		}

        public override bool Equals(object obj) 
        {
            // If parameter is null or of another type, return false:
            if(obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            SessionFilter sf = (SessionFilter)obj;
            return Equals(SessionDate, sf.SessionDate) && Equals(RecallDate, sf.RecallDate);
        }

        public override int GetHashCode() 
        {
            HashCode hash = HashCode.Start;
            hash = hash.Hash(SessionDate);
            hash = hash.Hash(RecallDate);
            return hash;
        }
    }
	public class CategorisationFilter
	{
		public bool IsEmpty
		{
			// This compares the count only; Equals compares the items in order.
			get { return Categorisations.Count == 0; }
		}

        public override bool Equals(object obj) 
        {
            // If parameter is null or of another type, return false:
            if(obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            CategorisationFilter cf =(CategorisationFilter)obj;
		    return Categorisations.SequenceEqual(cf.Categorisations);
        }

        public override int GetHashCode() 
        {
            // This hashes the items in order, matching Equals, so equal filters hash alike.
            return Categorisations.Aggregate(HashCode.Start, (h, c) => h.Hash(c));
        }

        public System.Collections.Generic.ICollection<Categorisation> Categorisations =
			new System.Collections.Generic.List<Categorisation>(); 
	}

	public class PatientFilter
	{
		public PatientFilter()
		{
			DoB = new DateRange();
			Employment = new EmploymentFilter();
			Session = new SessionFilter();
			Categorisation = new CategorisationFilter();
		}

		/// <summary>
		/// CategorisationGroupId is left out of Equals and GetHashCode, so IsEmpty ignores it.
		/// </summary>
		public Guid CategorisationGroupId { get; set; }

		public SessionFilter Session { get; set; }
		public CategorisationFilter Categorisation { get; set; }
        public EmploymentFilter Employment { get; set; }

		public string PatientNo { get; set; }
		public string Surname { get; set; }
		public string Forename { get; set; }
		public DateRange DoB { get; set; }
		public Gender? Gender { get; set; }

		public string Tag1 { get; set; }
		public string Tag2 { get; set; }
		public string Tag3 { get; set; }

		public bool IsEmpty
		{
			// Compared against a fresh filter with empty sub-filters. Nulling a sub-filter
			// therefore makes the filter count as non-empty.
			get { return Equals(new PatientFilter()); }
		}

        public override bool Equals(object obj) 
        {
            // If parameter is null or of another type, return false:
            if(obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            PatientFilter pf = (PatientFilter)obj;
            return Equals(Employment, pf.Employment) && Equals(PatientNo, pf.PatientNo)
                && Equals(Surname, pf.Surname) && Equals(Forename, pf.Forename) && Equals(DoB, pf.DoB)
                && Equals(Gender, pf.Gender) && Equals(Tag1, pf.Tag1) && Equals(Tag2, pf.Tag2)
                && Equals(Tag3, pf.Tag3) && Equals(Session, pf.Session)
                && Equals(Categorisation, pf.Categorisation);
        }

        public override int GetHashCode() 
        {
            HashCode hash = HashCode.Start;
            hash = hash.Hash(Employment);
            hash = hash.Hash(PatientNo);
            hash = hash.Hash(Surname);
            hash = hash.Hash(Forename);
            hash = hash.Hash(DoB);
            hash = hash.Hash(Gender);
            hash = hash.Hash(Tag1);
            hash = hash.Hash(Tag2);
            hash = hash.Hash(Tag3);
            hash = hash.Hash(Session);
            hash = hash.Hash(Categorisation);
            return hash;
        }
    }
}
