/*
 * Holds one user account record as a data shape with no behavior. Fields are strings, bools and
 * ints, with links to other records as ItemId and coded values as TreeMasterCode. Dates, times and
 * the weekly hours are all strings, so nothing here parses or checks them. UserResponse carries
 * the record either singly or as a list.
 */
using Bralera.CorityIntegration.Model.Common;

namespace Bralera.CorityIntegration.Model.User
{
    /// <summary>
    /// Property names are used as they stand, including enviromentalManager. With name-based
    /// serialization, correcting a spelling would change the key the property maps to.
    /// </summary>
    public class UserModel
    {
        public string accountExpiryDate { get; set; }
        public string address { get; set; }
        public string apiKey { get; set; }
        public bool auditor { get; set; }
        public bool availableForBookingInMyCority { get; set; }
        public string caohcNumber { get; set; }
        public bool caseManager { get; set; }
        public string city { get; set; }
        public ItemId collaboratingPhysician { get; set; }
        public string companyName { get; set; }
        public TreeMasterCode country { get; set; }
        public string credentials { get; set; }
        public string dea { get; set; }
        public string deaLastName { get; set; }
        /// <summary>
        /// There are six default*DashViewId ints and five matching profile*DashViewId ints, with no
        /// OH variant among the profile ones. Each reads 0 when absent.
        /// </summary>
        public int defaultAdvDashViewId { get; set; }
        public int defaultBMAdvDashViewId { get; set; }
        public int defaultDashboardViewId { get; set; }
        public int defaultDQAdvDashViewId { get; set; }
        public int defaultEIAdvDashViewId { get; set; }
        public int defaultOHAdvDashViewId { get; set; }
        /// <summary>
        /// ItemId references are null when the payload gives no object, so reading id needs a null
        /// check first.
        /// </summary>
        public ItemId defaultProfile { get; set; }
        public ItemId defaultProvider1 { get; set; }
        /// <summary>
        /// There are ten defaultProvider properties numbered 1 to 10. They are declared in string
        /// order, so 10 sits right after 1.
        /// </summary>
        public ItemId defaultProvider10 { get; set; }
        public ItemId defaultProvider2 { get; set; }
        public ItemId defaultProvider3 { get; set; }
        public ItemId defaultProvider4 { get; set; }
        public ItemId defaultProvider5 { get; set; }
        public ItemId defaultProvider6 { get; set; }
        public ItemId defaultProvider7 { get; set; }
        public ItemId defaultProvider8 { get; set; }
        public ItemId defaultProvider9 { get; set; }
        public string defaultRiskAssessmentType { get; set; }
        public string disclaimerLastViewDate { get; set; }
        public string emailAddress { get; set; }
        public string emailVerificationStart { get; set; }
        /// <summary>
        /// Held as a plain int with no enum or range defined here; an absent value reads 0. The
        /// same applies to gender, epcsStatus, ihUserType, environmentClassType and
        /// safetyClassType.
        /// </summary>
        public int emailVerificationState { get; set; }
        public string emailVerificationToken { get; set; }
        public ItemId employee { get; set; }
        public ItemId enviromentalManager { get; set; }
        public int environmentClassType { get; set; }
        public bool epcsInviteFromMedgate { get; set; }
        public int epcsStatus { get; set; }
        /// <summary>
        /// A plain counter. Nothing here increments it or ties it to lockedOut.
        /// </summary>
        public int failedLoginAttempts { get; set; }
        public string faxNumber { get; set; }
        public string firstName { get; set; }
        /// <summary>
        /// Each of the seven days has Start1, Stop1, Start2 and Stop2 strings, 28 in all. Nothing
        /// checks that a start comes before its stop or that the text is a valid time.
        /// </summary>
        public string fridayStart1 { get; set; }
        public string fridayStart2 { get; set; }
        public string fridayStop1 { get; set; }
        public string fridayStop2 { get; set; }
        /// <summary>
        /// Stored separately from firstName, lastName and credentials. Nothing here derives
        /// fullName or fullNameWithCredentials from those parts.
        /// </summary>
        public string fullName { get; set; }
        public string fullNameWithCredentials { get; set; }
        public int gender { get; set; }
        public int id { get; set; }
        public bool ihAnalysisUser { get; set; }
        public bool ihUser { get; set; }
        public int ihUserType { get; set; }
        public bool inactive { get; set; }
        public bool isPortal { get; set; }
        public bool isProfile { get; set; }
        public TreeMasterCode laboratory { get; set; }
        public string lastDisplayOfApplicationMessage { get; set; }
        public string lastName { get; set; }
        public string lastPasswordChange { get; set; }
        public string lastSuccessfulLogin { get; set; }
        public string licenseNumber { get; set; }
        public bool lockedOut { get; set; }
        public string loginName { get; set; }
        public ItemId managerHygienist { get; set; }
        public bool meip { get; set; }
        public bool mgip { get; set; }
        public string mondayStart1 { get; set; }
        public string mondayStart2 { get; set; }
        public string mondayStop1 { get; set; }
        public string mondayStop2 { get; set; }
        public ItemId myCorityProfileSettings { get; set; }
        /// <summary>
        /// Stored separately from emailAddress and loginName. Nothing here keeps the normalized
        /// copies in step with those values.
        /// </summary>
        public string normalizedEmail { get; set; }
        public string normalizedUserName { get; set; }
        public string note { get; set; }
        public string npiNumber { get; set; }
        public bool outsideProvider { get; set; }
        public string phoneExtension { get; set; }
        public string phoneNumber { get; set; }
        public bool practitioner { get; set; }
        public TreeMasterCode practitionerSpecialty { get; set; }
        public string prescriptionAuthorityNumber { get; set; }
        public int profileAdvDashViewId { get; set; }
        public int profileBMAdvDashViewId { get; set; }
        public int profileDashboardViewId { get; set; }
        public int profileDQAdvDashViewId { get; set; }
        public int profileEIAdvDashViewId { get; set; }
        public int safetyClassType { get; set; }
        public bool safetyRepresentative { get; set; }
        public string saturdayStart1 { get; set; }
        public string saturdayStart2 { get; set; }
        public string saturdayStop1 { get; set; }
        public string saturdayStop2 { get; set; }
        public bool schedulingUser { get; set; }
        public string spiRoot { get; set; }
        public TreeMasterCode state { get; set; }
        public string sundayStart1 { get; set; }
        public string sundayStart2 { get; set; }
        public string sundayStop1 { get; set; }
        public string sundayStop2 { get; set; }
        public string thursdayStart1 { get; set; }
        public string thursdayStart2 { get; set; }
        public string thursdayStop1 { get; set; }
        public string thursdayStop2 { get; set; }
        public string tuesdayStart1 { get; set; }
        public string tuesdayStart2 { get; set; }
        public string tuesdayStop1 { get; set; }
        public string tuesdayStop2 { get; set; }
        public string webAPIKey { get; set; }
        public string wednesdayStart1 { get; set; }
        public string wednesdayStart2 { get; set; }
        public string wednesdayStop1 { get; set; }
        public string wednesdayStop2 { get; set; }
        public string zip { get; set; }        
    }
}
