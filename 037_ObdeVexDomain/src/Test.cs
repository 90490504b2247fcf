using System;

namespace ObdeVex.Domain
{
    public class Test
    {
        /// <summary>
        /// Stamps creation time in local time.
        /// </summary>
        public Test()
        {
            this.TestTimestamp = DateTime.Now;
        }

        public virtual byte[] Data { get; set; }

        public virtual string Filename { get; set; }

        public virtual byte[] Settings { get; set; }

        public virtual DateTime TestTimestamp { get; set; }

        /// <summary>
        /// These two properties are not virtual, unlike the others in this class.
        /// </summary>
        public string Title { get; set; }

        public Guid TypeId { get; set; }
    }
}
