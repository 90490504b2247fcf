/*
 * Contracts for categorisers. Each reads a record selection, meaning the current record, its
 * patient, the previous record and baselines chosen by the employment-relative flag, and returns a
 * result under its own group.
 */
using ObdeVex.Domain;

namespace ObdeVex.Model.Audiometry.Categorisation {
    public interface ICategoriser {
        CategorisationGroup CategorisationGroup { get; }
        CategorisationResult categoriseTest(IRecordSelection rec);
    }

    public interface IRecord {
        AudiometryTest AudiometryTest { get; }
        SELDAVEX.Common.DatabaseInterface.ITest Test { get; }
        Patient Patient { get; }
    }

    public interface IRecordSelection {
        Patient Patient { get; }
        IRecord Current { get; }
        IRecord Previous { get; }
        Baseline Baseline(bool employmentRelative);
    }
}
