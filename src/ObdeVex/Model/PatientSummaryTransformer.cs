/*
 * Defines the PatientSummary row type and an NHibernate result transformer that fills one summary
 * from each query tuple by matching column aliases to property names.
 */
using NHibernate.Transform;
using System;

namespace ObdeVex.Model
{
    public class PatientSummary
    {

        public virtual Guid Id { get; set; }
        public virtual string FirstName { get; set; }
        public virtual string LastName { get; set; }
        public virtual DateTime? DOB { get; set; }
        public virtual string Categorisation { get; set; }
    }

    internal class PatientSummaryTransformer : AliasToBeanResultTransformer
    {
        public PatientSummaryTransformer(): base(typeof(PatientSummary))
        {
        }

        public override object TransformTuple(object[] tuple, string[] aliases)
        {
            // The as-cast gives null instead of throwing when the base result is not a
            // PatientSummary.
            return base.TransformTuple(tuple, aliases) as PatientSummary;
        }
    }
}
