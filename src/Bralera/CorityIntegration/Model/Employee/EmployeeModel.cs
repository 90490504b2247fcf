/*
 * Holds one employee record as a data shape whose only behavior is ToString. Most fields are typed
 * object, so they accept whatever value a deserializer produces and give callers no compile-time
 * shape. Nine organizational fields use TreeMasterCode instead. EmployeeResponse carries the
 * record either singly or as a list.
 */
using Bralera.CorityIntegration.Model.Common;

namespace Bralera.CorityIntegration.Model.Employee
{
    public class EmployeeModel
    {
        /// <summary>
        /// Object-typed fields like this one must be checked for null and for their runtime type
        /// before use. A cast that assumes a string can fail on other deserialized forms.
        /// </summary>
        public object barcode { get; set; }
        public TreeMasterCode building { get; set; }
        public object cellPhone { get; set; }
        public object consolidatedMedicalReportDate { get; set; }
        public object dateOfBirth { get; set; }
        public object dateOfHire { get; set; }
        public object dateOfTermination { get; set; }
        /// <summary>
        /// Bools and ints default to false and 0 when absent, so absence cannot be told apart from
        /// an explicit false or 0.
        /// </summary>
        public bool declaredPregnant { get; set; }
        public TreeMasterCode department { get; set; }
        public TreeMasterCode division { get; set; }
        public object driverLicenseClass { get; set; }
        public object driverLicenseNumber { get; set; }
        public object driverLicenseState { get; set; }
        public bool ehs { get; set; }
        public object email { get; set; }
        public object emergencyContact { get; set; }
        public object emergencyContactType { get; set; }
        public object emergencyHomePhone { get; set; }
        public object emergencyRelation { get; set; }
        public object emergencyWorkPhone { get; set; }
        public string employeeNumber { get; set; }
        public TreeMasterCode employeeType { get; set; }
        public object estimatedConceptionDate { get; set; }
        public object ethnicGroup { get; set; }
        public string firstName { get; set; }
        public TreeMasterCode floorArea { get; set; }
        /// <summary>
        /// Stored as received. No code here builds fullName or fullNameAndNumber from firstName and
        /// lastName, so the values can disagree.
        /// </summary>
        public string fullName { get; set; }
        public string fullNameAndNumber { get; set; }
        public object gender { get; set; }
        public TreeMasterCode geographicLocation { get; set; }
        public TreeMasterCode healthCenter { get; set; }
        public object healthInsurance { get; set; }
        public bool hipaaAuth { get; set; }
        public object hipaaAuthDate { get; set; }
        public object homeCity { get; set; }
        public object homeCountry { get; set; }
        public object homePhone { get; set; }
        public object homeState { get; set; }
        public object homeStreet1 { get; set; }
        public object homeStreet2 { get; set; }
        public object homeZip { get; set; }
        public object hourlyRate { get; set; }
        /// <summary>
        /// ToString uses this value, and it reads 0 when the payload omits it.
        /// </summary>
        public int id { get; set; }
        /// <summary>
        /// Typed object here, while AudiometricTestModel types jobPosition, jobPositionGroup,
        /// jobType and shiftCode as TreeMasterCode and supervisor as ItemId. Values therefore
        /// cannot be assigned between the two models without conversion.
        /// </summary>
        public object jobPosition { get; set; }
        public object jobPositionGroup { get; set; }
        public object jobType { get; set; }
        public object language { get; set; }
        public string lastName { get; set; }
        public TreeMasterCode location { get; set; }
        public object loginId { get; set; }
        public object maidenName { get; set; }
        public object mailStop { get; set; }
        public object maritalStatus { get; set; }
        public object medicalInsuranceNumber { get; set; }
        public object medicalRecordNumber { get; set; }
        public object middleName { get; set; }
        /// <summary>
        /// A plain int with no range enforced; it reads 0 when absent.
        /// </summary>
        public int monthlyWorkHours { get; set; }
        public object motherFirstName { get; set; }
        public object motherMaidenName { get; set; }
        public object nickName { get; set; }
        public TreeMasterCode organization { get; set; }
        public object pager { get; set; }
        public string photo { get; set; }
        public object physician { get; set; }
        public object physicianCity { get; set; }
        public object physicianPhone { get; set; }
        public object physicianState { get; set; }
        public object physicianStreet { get; set; }
        public object physicianZip { get; set; }
        public object practitioner { get; set; }
        public object preferredGender { get; set; }
        public object secondaryContactName { get; set; }
        public object secondaryEmail { get; set; }
        public object secondaryPhoneNumber { get; set; }
        public object seniorityDate { get; set; }
        public object shiftCode { get; set; }
        public string ssn { get; set; }
        public object supervisor { get; set; }
        /// <summary>
        /// There are sixteen untyped udF properties, numbered 1 to 16. They are declared in string
        /// order: 1, then 10 through 16, then 2 through 9.
        /// </summary>
        public object udF1 { get; set; }
        public object udF10 { get; set; }
        public object udF11 { get; set; }
        public object udF12 { get; set; }
        public object udF13 { get; set; }
        public object udF14 { get; set; }
        public object udF15 { get; set; }
        public object udF16 { get; set; }
        public object udF2 { get; set; }
        public object udF3 { get; set; }
        public object udF4 { get; set; }
        public object udF5 { get; set; }
        public object udF6 { get; set; }
        public object udF7 { get; set; }
        public object udF8 { get; set; }
        public object udF9 { get; set; }
        public object union { get; set; }
        public object workExtension { get; set; }
        public object workPhone { get; set; }
        public object workStatus { get; set; }        

        /// <summary>
        /// Formats the id followed by the first and last name. For example, id 42, firstName "Ana"
        /// and lastName "Ruiz" give "42 - Ana Ruiz". Null names interpolate as empty, so a record
        /// with no names gives "42 -  " with trailing spaces.
        /// </summary>
        public override string ToString()
        {
            return $"{id} - {firstName} {lastName}";
        }
    }
}
