/*
 * Checks a patient against the database's selected patient before sessions are inserted. Insert
 * throws ArgumentException only when the patient is a CommonDB patient record other than the
 * selected one.
 */
using System;
using System.Threading.Tasks;
using Bralera.DataProvider.Abstract;

namespace Bralera.DataProvider.CommonDB
{
    public class SessionCreator : ISessionCreator
    {
        private readonly SELDAVEX.Common.DatabaseInterface.IDatabase database;

        public SessionCreator(SELDAVEX.Common.DatabaseInterface.IDatabase database)
        {
            this.database = database;
        }

        public void Insert(IPatient patient, params ISession[] items)
        {
            // The comparison is by reference. A patient that does not implement the CommonDB
            // interface, or a null patient, is not checked.
            if (patient is SELDAVEX.Common.DatabaseInterface.IPatient patientInternal && patientInternal != database.SelectedPatient)
            {
                throw new ArgumentException("Patient must match id of selected patient in database", nameof(patient));
            }
        }

        public async Task InsertAsync(IPatient patient, params ISession[] items) =>
            await Task.Run(() => Insert(patient, items)).ConfigureAwait(false);
    }
}
