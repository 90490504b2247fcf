/*
 * Inserts sessions for one patient: each TaldeTecSession gets the patient's Id as its PatientId,
 * is marked Added and is saved at once through a shared context. SetStates keeps the session's
 * examiner and that examiner's user as existing rows, so only the session itself is inserted.
 * Because each session is saved on its own, sessions saved before a failing one stay in the
 * database.
 */
using System.Threading.Tasks;
using System.Data.Entity;
using Bralera.DataProvider.Abstract;
using Bralera.DataProvider.TaldeTec.Infrastructure;
using Bralera.DataProvider.TaldeTec.Model;
using Bralera.DataProvider.TaldeTec.Providers;

namespace Bralera.DataProvider.TaldeTec.Session
{
    public class SessionCreator : TaldeTecOperation, ISessionCreator
    {
        public SessionCreator(ConnectionStringProvider connectionStringProvider)
            : base(connectionStringProvider)
        {

        }

        /// <summary>
        /// Items that are not TaldeTecSession, or a patient that is not TaldeTecPatient, are skipped
        /// without error; a null items array throws.
        /// </summary>
        public void Insert(IPatient patient, params ISession[] items)
        {
            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                foreach (var item in items)
                {
                    if (item is TaldeTecSession session)
                    {
                        if (patient is TaldeTecPatient taldeTecPatient)
                        {
                            // Overwrites any PatientId already set on the session.
                            session.PatientId = taldeTecPatient.Id;
                            SetStates(dbContext, session);
                            // One save per session rather than one for the whole batch.
                            dbContext.SaveChanges();
                        }
                    }
                }
            }
        }
        public async Task InsertAsync(IPatient patient, params ISession[] items)
        {
            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                foreach (var item in items)
                {
                    if (item is TaldeTecSession session)
                    {
                        if (patient is TaldeTecPatient taldeTecPatient)
                        {
                            session.PatientId = taldeTecPatient.Id;
                            SetStates(dbContext, session);
                            // Awaited per session, in the same order as the synchronous loop.
                            await dbContext.SaveChangesAsync();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Internal and static so other operations in this assembly can prepare a session graph on
        /// their own context.
        /// </summary>
        internal static void SetStates(TaldeTecContext dbContext, TaldeTecSession taldeTecSession)
        {
            // Marking the session Added also starts tracking the objects it reaches as new.
            dbContext.Entry(taldeTecSession).State = EntityState.Added;

            if (taldeTecSession.AmpliExaminer != null)
            {
                if (taldeTecSession.AmpliExaminer.User != null)
                {
                    // Reset after the Added step, so the examiner's user row is referenced by key
                    // instead of inserted again.
                    dbContext.Entry(taldeTecSession.AmpliExaminer.User).State = EntityState.Unchanged;
                }
                // The same reset for the examiner itself; a session without an examiner needs
                // none.
                dbContext.Entry(taldeTecSession.AmpliExaminer).State = EntityState.Unchanged;
            }
        }
    }
}
