using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using ObdeVex.Domain;
using System.Collections.Generic;
using System.Threading;

namespace ObdeVex.Model.Audiometry.Interfacing
{
    public class ImportFromCA850
    {
        /// <summary>
        /// How long the audiometer may send nothing before its records are taken as complete, the
        /// read timeout of the port.
        /// </summary>
        private const int QuietTimeout = 30000;

        /// <summary>
        /// The audiometer sends its records once the port is open. They are gathered until it has
        /// sent nothing for QuietTimeout, then the port is closed; Records stays readable after
        /// Dispose.
        /// </summary>
        public ICollection<CA850Record> Import(string portName)
        {
            var audiometer = new CA850SerialInterface(portName);
            using (var dataRead = new AutoResetEvent(false))
            {
                audiometer.DataRead += controller => dataRead.Set();
                while (dataRead.WaitOne(QuietTimeout))
                {
                }
            }
            audiometer.Dispose();
            return audiometer.Records;
        }

        public string GetPortName()
        {
            return CA850SerialInterface.Search();
        }

        /// <summary>
        /// This is an iterator: nothing is imported until the result is enumerated, and each new
        /// enumeration runs Import again against the port.
        /// </summary>
        public IEnumerable<Download> MakeDownload(string portName)
        {
            var records = Import(portName);

            foreach (var record in records)
            {
                var download = new Download();

                var t = new Test
                {
                    Filename = "",
                };
                download.Test = t;
                // Every download gets its own local time stamp at the moment it is yielded, not
                // when the port was read.
                download.DownloadedAt = DateTime.Now;

                var test = record.Test;
                // The test is stored as the DataContract XML that AudiogramParser reads back.
                t.Data = new AudiogramParser().Serialize(test);

                // The title embeds DateOfTest in the current culture's default text format.
                download.Title = "Audiogram @" + test.DateOfTest;

                t.TypeId = StaticData.TEST_ID;

                t.Title = download.Title;

                yield return download;
            }
        }
    }
}
