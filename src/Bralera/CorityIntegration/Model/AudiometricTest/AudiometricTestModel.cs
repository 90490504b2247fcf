/*
 * Holds one audiometric test record as a plain data shape with no logic. Scalar values are
 * strings, bools or doubles, and links to other records use the shared ItemId, DescribedItemId and
 * TreeMasterCode types. AudiometricTestResponse carries it either as a single record or as a list.
 * Every date, time and per-frequency reading is kept as a string, so nothing here parses or checks
 * them.
 */
using Bralera.CorityIntegration.Model.Common;

namespace Bralera.CorityIntegration.Model.AudiometricTest
{
    /// <summary>
    /// Property names are lower camel case and carry no attributes. A serializer that matches by
    /// name ties each one to a payload key, so renaming a property changes the key it reads and
    /// writes.
    /// </summary>
    public class AudiometricTestModel
    {
        /// <summary>
        /// ItemId references hold only an id and are null when the payload gives no object, so
        /// reading id needs a null check first.
        /// </summary>
        public ItemId administeredBy { get; set; }
        public DescribedItemId audiometer { get; set; }
        /// <summary>
        /// Kept as a string like the other dates here, so its format is whatever the payload
        /// supplies, and any comparison must parse it first.
        /// </summary>
        public string audiometerCalibrationDate { get; set; }
        public string audiometerSerialNo { get; set; }
        public string backgroundLevel { get; set; }
        public bool baseLine { get; set; }
        public bool baselineRight { get; set; }
        public bool booth { get; set; }
        public TreeMasterCode building { get; set; }
        public string calibratedBy { get; set; }
        public string caohcNumber { get; set; }
        public TreeMasterCode country { get; set; }
        public TreeMasterCode department { get; set; }
        public TreeMasterCode division { get; set; }
        public bool emailNotification { get; set; }
        public ItemId employee { get; set; }
        public bool employeeLetterGenerated { get; set; }
        public string entryDate { get; set; }
        /// <summary>
        /// The three doubles default to 0, so an absent value reads the same as a measured 0.
        /// </summary>
        public double exposedDuration { get; set; }
        public double exposedLevel { get; set; }
        public double exposedLevelAdjusted { get; set; }
        /// <summary>
        /// Bools default to false when absent, so a missing flag cannot be told apart from an
        /// explicit false.
        /// </summary>
        public bool exposedToNoise { get; set; }
        public TreeMasterCode floorArea { get; set; }
        public TreeMasterCode geographicLocation { get; set; }
        public TreeMasterCode healthCenter { get; set; }
        public bool hearingConsProgram { get; set; }
        public TreeMasterCode hearingProtection { get; set; }
        public string hearingProtectionBrand { get; set; }
        public bool invalidTest { get; set; }
        public TreeMasterCode jobPosition { get; set; }
        public TreeMasterCode jobPositionGroup { get; set; }
        public TreeMasterCode jobType { get; set; }
        /// <summary>
        /// This is one of eleven l-prefixed string readings, mirrored by eleven r-prefixed ones.
        /// Because they are strings, they may hold non-numeric text and must be parsed before any
        /// arithmetic.
        /// </summary>
        public string l1000 { get; set; }
        public string l125 { get; set; }
        public string l1500 { get; set; }
        /// <summary>
        /// Declared alongside l1000, but nothing here relates the two, so each is set and read on
        /// its own.
        /// </summary>
        public string l1K { get; set; }
        public string l2000 { get; set; }
        public string l250 { get; set; }
        public string l3000 { get; set; }
        public string l4000 { get; set; }
        public string l500 { get; set; }
        public string l6000 { get; set; }
        public string l8000 { get; set; }
        public string lastNoiseExposure { get; set; }
        public bool leftConfirmedMRS { get; set; }
        public bool leftConfirmedORS { get; set; }
        public bool leftConfirmedSTS { get; set; }
        public string leftMonauralLoss { get; set; }
        public TreeMasterCode location { get; set; }
        public string lockDateTime { get; set; }
        public ItemId lockedBy { get; set; }
        /// <summary>
        /// Nothing here keeps this flag, lockDateTime and lockedBy consistent with one another.
        /// </summary>
        public bool lockedUnlocked { get; set; }
        public string lossType { get; set; }
        public bool noiseFreePrior { get; set; }
        public string notes { get; set; }
        public TreeMasterCode organization { get; set; }
        public bool orsWorkRelated { get; set; }
        public bool otoscopicExamLeft { get; set; }
        public bool otoscopicExamRight { get; set; }
        public string otoscopicNotesLeft { get; set; }
        public string otoscopicNotesRight { get; set; }
        public string practitionerElectronicSignature { get; set; }
        public bool problemList { get; set; }
        public string r1000 { get; set; }
        public string r125 { get; set; }
        public string r1500 { get; set; }
        public string r1K { get; set; }
        public string r2000 { get; set; }
        public string r250 { get; set; }
        public string r3000 { get; set; }
        public string r4000 { get; set; }
        public string r500 { get; set; }
        public string r6000 { get; set; }
        public string r8000 { get; set; }
        public string reasonCode { get; set; }
        public bool recall { get; set; }
        public string recallDate { get; set; }
        public string referTo { get; set; }
        public bool resultsSent { get; set; }
        public bool retest { get; set; }
        public bool rightConfirmedMRS { get; set; }
        public bool rightConfirmedORS { get; set; }
        public bool rightConfirmedSTS { get; set; }
        public string rightMonauralLoss { get; set; }
        public TreeMasterCode shiftCode { get; set; }
        /// <summary>
        /// signed, signedBy and signedDate are independent properties, and the unsign fields below
        /// are separate too, so callers must keep them in agreement.
        /// </summary>
        public bool signed { get; set; }
        public ItemId signedBy { get; set; }
        public string signedDate { get; set; }
        public ItemId supervisor { get; set; }
        public string testDate { get; set; }
        public string testTime { get; set; }
        public TreeMasterCode testType { get; set; }
        public ItemId toBeReviewedBy { get; set; }
        public ItemId unsignedBy { get; set; }
        public string unsignedDate { get; set; }
        public string unsignReason { get; set; }
    }
}
