/*
 * Gives categorisers lazy, blocking access to a record's history. Baseline reads the left ear's
 * baseline test from slot 0 and the right ear's from slot 1 of the array it is given.
 * RecordSelection holds the current record and asks the patient service, through the service
 * locator, for the previous test and the baselines, waiting on each task's Result.
 */
using SELDAVEX.Common.DatabaseInterface;

namespace ObdeVex.Model.Audiometry.Categorisation {
    public class Baseline {
        private readonly ITest[] _baselines;

        public Baseline(ITest[] test) {
            _baselines = test;
        }

        public ITest Left => _baselines[0];

        public ITest Right => _baselines[1];
    }

    public class RecordSelection : IRecordSelection {
        /// <summary>
        /// Cache of fetched baselines, with slot 0 for non-employment-relative and slot 1 for
        /// employment-relative; each slot is fetched once.
        /// </summary>
        private readonly Baseline[] _baselines = new Baseline[2];

        public RecordSelection(IRecord rec) {
            Current = rec;
        }

        public ITest PreviousTest {
            get {
                var previous = Previous;
                return previous?.Test;
            }
        }

        public ITest Test => Current.Test;

        public IRecord Current { get; }

        public IRecord Previous {
            get {
                // Not cached, so each read of Previous or PreviousTest queries the service again.
                var previous = ServiceLocator.Instance.PatientService.GetPreviousTest(Current.Test.Id).Result;
                return previous == null ? null : new Record(Patient, previous);
            }
        }

        public Domain.Patient Patient => Current.Patient;

        public Baseline Baseline(bool employmentRelative) {
            var index = employmentRelative ? 1 : 0;
            if (_baselines[index] == null)
                _baselines[index] = FetchBaselines( employmentRelative );

            return _baselines[index];
        }

        private Baseline FetchBaselines(bool employmentRelative) {
            return new Baseline(ServiceLocator.Instance.PatientService.GetBaselinesForTest(Current.Test.Id, employmentRelative).Result);
        }
    }
}
