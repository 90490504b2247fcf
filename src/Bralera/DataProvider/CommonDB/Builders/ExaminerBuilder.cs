/*
 * Builds a provider Examiner from a common-database examiner by reading each of the 29 source
 * properties once in a single object initializer. The new Examiner holds no reference to the
 * source object itself.
 */
using Bralera.DataProvider.Abstract;

namespace Bralera.DataProvider.CommonDB.Builders
{
    /// <summary>
    /// Copies the common-database examiner field by field. The parameter named patient holds an
    /// examiner.
    /// </summary>
    class ExaminerBuilder
    {
        /// <summary>
        /// A null examiner throws NullReferenceException at the first property read.
        /// </summary>
        public static Bralera.DataProvider.IExaminer FromCommonDbExaminer(SELDAVEX.Common.DatabaseInterface.IExaminer patient)
        {

            // Every one of Examiner's 29 properties is assigned here, so a property added to
            // Examiner stays at its default unless a line is added. Unlike PatientBuilder, there
            // is no per-property fallback: a getter that throws stops the whole copy.
            return new Examiner()
            {
                Address = patient.Address,
                Address2 = patient.Address2,
                City = patient.City,
                Country = patient.Country,
                CountryId = patient.CountryId,
                County = patient.County,
                CreateDate = patient.CreateDate,
                Department = patient.Department,
                Email = patient.Email,
                Fax = patient.Fax,
                Id = patient.Id,
                Initials = patient.Initials,
                IsEnabled = patient.IsEnabled,
                IsEvaluator = patient.IsEvaluator,
                Name = patient.Name,
                Pid = patient.Pid,
                Remarks = patient.Remarks,
                State = patient.State,
                Title = patient.Title,
                Telephone = patient.Telephone,
                UniqueId = patient.UniqueId,
                UpdateDate = patient.UpdateDate,
                UserName = patient.UserName,
                WorkEmail = patient.WorkEmail,
                WorkMobile = patient.WorkMobile,
                WorkPhone = patient.WorkPhone,
                WorkPhoneDirect = patient.WorkPhoneDirect,
                XmlInfo = patient.XmlInfo,
                ZipCode = patient.ZipCode,
            };
        }
    }
}
