using System;

namespace Bralera.DataProvider
{
    public interface ISession
    {
        DateTime CreateDate { get; set; }

        string Description { get; set; }

        /// <summary>
        /// Version 3.2 update: this used to hold the image for the session.
        /// With the release of the new Automatic Tests, this field is obsolete.
        /// We will still use it to hold image data for older tests.
        /// </summary>
        string Image { get; set; }

        /// <summary>
        /// A Guid, not the ModuleId enum. ModuleIdExtensions.ToGuid converts between them.
        /// </summary>
        Guid ModuleId { get; set; }

        string Name { get; set; }

        DateTime UpdateDate { get; set; }
    }
}
