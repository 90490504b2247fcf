namespace Bralera.DataProvider
{
    /// <summary>
    /// Declares no Id or Guid, so this contract alone can't tell two tests apart.
    /// </summary>
    public interface ITest
    {
        /// <summary>
        /// Version 3.2 update: this used to hold the image for the Session.
        /// With the release of the new Automatic Tests, this field is obsolete.
        /// We will still use it to hold image data for older tests.
        /// </summary>
        byte[] Data { get; set; }

        /// <summary>
        /// EarSideId and StatusId are plain ints, with no enum in this contract.
        /// </summary>
        int EarSideId { get; set; }

        string Name { get; set; }

        string PathologyInfo { get; set; }

        string PublicData { get; set; }

        string Settings { get; set; }

        int StatusId { get; set; }
    }
}
