/*
 * Writes changed examiners back to the TaldeTec store. Each method uses one context, attaching
 * each item as Modified and saving it before moving on to the next.
 */
using System.Data.Entity;
using System.Threading.Tasks;

namespace Bralera.DataProvider.TaldeTec.Examiner
{
    using Abstract;
    using Infrastructure;
    using Model;
    using Providers;

    public class ExaminerUpdater : TaldeTecOperation, IExaminerUpdater
    {
        public ExaminerUpdater(ConnectionStringProvider connectionStringProvider) : base(connectionStringProvider)
        {
        }

        public void Update(params IExaminer[] items)
        {
            if (IsCollectionNullOrEmpty(items))
                return;

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                foreach (var examiner in items)
                {
                    // Modified makes the update write every mapped property of the examiner.
                    // Because there is one save per item, an exception on the third of five items
                    // leaves the first two committed and the last two untouched.
                    dbContext.Entry(examiner).State = EntityState.Modified;
                    dbContext.SaveChanges();
                }
            }
        }

        public async Task UpdateAsync(params IExaminer[] items)
        {
            if (IsCollectionNullOrEmpty(items))
                return;

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                foreach (var examiner in items)
                {
                    dbContext.Entry(examiner).State = EntityState.Modified;
                    await dbContext.SaveChangesAsync();
                }
            }
        }
    }
}
