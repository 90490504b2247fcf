/*
 * A session record holding a file name, raw settings bytes and a timestamp that is set when the
 * object is constructed.
 */
using System;

namespace ObdeVex.Domain
{
    public class Test : SessionRecord
    {
        /// <summary>
        /// Stamps creation time in local time.
        /// </summary>
        public Test()
        {
            // DateTime.Now has Kind Local, so comparing it with UTC times needs a conversion
            // first.
            this.TestTimestamp = DateTime.Now;
        }

        public virtual string Filename { get; set; }

        public virtual byte[] Settings { get; set; }

        public virtual DateTime TestTimestamp { get; set; }
    }
}
