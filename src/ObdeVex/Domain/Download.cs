/*
 * Records one download: its time, title, local file path and the test it belongs to.
 */
using System;

namespace ObdeVex.Domain
{
    public class Download
    {
        public virtual DateTime DownloadedAt { get; set; }

        public virtual string Title { get; set; }

        public virtual string LocalPath { get; set; }

        public virtual Test Test { get; set; }
    }
}
