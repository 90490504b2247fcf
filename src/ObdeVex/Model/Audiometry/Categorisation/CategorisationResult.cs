/*
 * Holds the outcome of one categoriser: a group naming the scheme by Guid and name, a text
 * Category and a collection of Domain.Categorisation entries. Categorisers build it through one of
 * three constructors and may add entries afterwards.
 */
using ObdeVex.Domain;
using System.Collections.Generic;

namespace ObdeVex.Model.Audiometry.Categorisation
{
    public class CategorisationGroup
    {
        public CategorisationGroup(System.Guid id, string name){
            Id = id;
            Name = name;
        }
        public System.Guid Id { get; set; }
        public string Name { get; set; }
    }

    public class CategorisationResult
    {
        public CategorisationResult(CategorisationGroup group, string v, ICollection<Domain.Categorisation> c)
        {
            // The text is trimmed only here, so v must not be null, and values set later through
            // Category are stored as given.
            Category = v.Trim();
            Categorisations = c;
            CategorisationGroup = group;
        }

        public CategorisationResult(CategorisationGroup group, string v)
            : this(group, v, new List<Domain.Categorisation>())
        {
        }

        public CategorisationResult(CategorisationGroup group, string v, Domain.Categorisation c)
            : this(group, v, new List<Domain.Categorisation>())
        {
            // Starts with an empty list and adds the single entry to it.
            Categorisations.Add(c);
        }

        public string Category { get; set; }
        public ICollection<Domain.Categorisation> Categorisations { get; set; }

        public CategorisationGroup CategorisationGroup { get; set; }

        /// <summary>
        /// Returns only the category text, which FrenchCategoriser relies on when it concatenates
        /// sub-results.
        /// </summary>
        public override string ToString()
        {
            return Category;
        }
    }
}
