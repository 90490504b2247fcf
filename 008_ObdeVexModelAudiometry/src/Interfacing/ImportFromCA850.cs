using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using ObdeVex.Domain;
using System.Collections.Generic;

namespace ObdeVex.Model.Audiometry.Interfacing
{
    public class ImportFromCA850
    {
        /// <summary>
        /// Records is read after Dispose, so the interface must keep its records readable once
        /// disposed.
        /// </summary>
        public ICollection<CA850Record> Import(string portName)
        {
            var audiometer = new CA850SerialInterface(portName);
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
                // The test is stored as UTF-8 bytes of its XML form, so the reader of Test.Data
                // must deserialize it as AudiometryTest.
                var serializer = new XmlSerializer(typeof(AudiometryTest));
                var writer = new StringWriter();
                serializer.Serialize(writer, test);
                writer.Close();

                var dataString = writer.ToString();

                t.Data = Encoding.UTF8.GetBytes(dataString);

                // The title embeds DateOfTest in the current culture's default text format.
                download.Title = "Audiogram @" + test.DateOfTest;

                t.TypeId = StaticData.TEST_ID;

                t.Title = download.Title;

                yield return download;
            }
        }
    }
}
