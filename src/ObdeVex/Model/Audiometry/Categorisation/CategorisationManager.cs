using System;
using System.Collections.Generic;
using ObdeVex.Domain;
using SELDAVEX.Common.DatabaseInterface;


namespace ObdeVex.Model.Audiometry.Categorisation
{
    /// <summary>
    /// AudiometryTest is the audiogram stored in the test's data; it stays null when the data holds
    /// none.
    /// </summary>
    public class Record : IRecord
    {
        public Record(Patient p, ITest t)
        {
            this.Patient = p;
            this.Test = t;
            if (t != null && new AudiogramParser().TryParse(t.Data, out AudiometryTest audiometryTest))
            {
                this.AudiometryTest = audiometryTest;
            }
        }

        public ITest Test { get; }
        public AudiometryTest AudiometryTest { get; }
        public Patient Patient { get;  set; }
    }

    /// <summary>
    /// Thrown when the categorisation core cannot temporarily find all data. This could be to do with the data entry process, or be timer specific, so it is expected that later data may be filled in, and so we should not update the faults table permanently.
    /// </summary>
    public class DataIncompleteException : Exception
    {
        public DataIncompleteException()
        {
        }
    }

    public class CategorisationManager
    {
        private readonly AudiogramParser audiogramParser;

        public CategorisationManager(AudiogramParser audiogramParser)
        {
            this.audiogramParser = audiogramParser;
        }

        public CategorisationResult[] CategoriseTestWithAllCategorisers(Patient patient, ITest t)
        {
            List<CategorisationResult> res = new List<CategorisationResult>();

            // The order here sets the order of results in the returned array.
            ICategoriser[] cats = {
                new AudiogramCategoriser(),
                new NIHLCategoriser(),
                new STSCategoriser(false, false, audiogramParser),
                new STSCategoriser(false, true, audiogramParser),
                new STSCategoriser(true, false, audiogramParser),
                new STSCategoriser(true, true, audiogramParser)
            };

            RecordSelection records = new RecordSelection(new Record(patient, t));

            // Any categoriser exception stops the loop and discards results gathered so far.
            foreach (ICategoriser categoriser in cats)
            {
                try
                {
                    CategorisationResult r = categoriser.categoriseTest(records);
                    res.Add(r);
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            return res.ToArray();
        }
    }
}
