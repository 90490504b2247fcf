/*
 * Loads tympanometer measurement files into a TympFile that holds up to two ImpedanceSession
 * objects plus a RecordSummary. BuildFromFile reads the whole file into memory and passes the
 * bytes to BuildFromBytes. BuildFromBytes reads a leading 16-bit data-format number, picks the
 * subclass for that layout and calls its Load override with the same reader. Each Load reads the
 * header fields in a fixed order, then two flags decide which session blocks become the left and
 * right sessions. Each kept session gets the reading time, file name and serial number copied from
 * the header.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;

using ObdeVex.Modules.Tympanometer.Model;

using Version = System.Version;

namespace ObdeVex.Modules.Tympanometer.Model
{
    /// <summary>
    /// The KnownType list lets data contract serialization write and read the four subclasses that
    /// BuildFromBytes returns through a TympFile reference.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "https://www.devicevendor.example/", Name = "TympFile")]
    [KnownType(typeof(TympFile11))]
    [KnownType(typeof(TympFile6_9))]
    [KnownType(typeof(TympFile8))]
    [KnownType(typeof(TympFileExt))]
    [Guid("8B3734B8-75E7-4638-AB82-20EF64C8DA24")]
    public class TympFile : ITympFile
    {
        #region Initalisations
        /// <summary>
        /// Set to the executing assembly's version in the constructor, not to the data-format
        /// number read from the file.
        /// </summary>
        [DataMember()]
        public System.Version version;

        /// <summary>
        /// File name without its directory, as stripped by the constructor; it is copied into each
        /// session.
        /// </summary>
        [DataMember()]
        public string m_filename;

        /// <summary>
        /// Left and right stay null when the header flag for their block is zero, so Left and Right
        /// then return null.
        /// </summary>
        [DataMember()]
        public ImpedanceSession left;

        [DataMember()]
        public ImpedanceSession right;

        /// <summary>
        /// The loaders fill only PatientName here, with the three initials characters.
        /// </summary>
        [DataMember()]
        public RecordSummary summary = new RecordSummary();

        /// <summary>
        /// Read from the header and copied into each session's Taken.
        /// </summary>
        [DataMember()]
        public DateTime m_readingTaken;
        #endregion

        /// <summary>
        /// Gets the left impedance.
        /// </summary>
        /// <value>The left.</value>
        public IImpedanceSession Left { get { return left; } }

        /// <summary>
        /// Gets the summary.
        /// </summary>
        /// <value>The summary.</value>
        public RecordSummary RecordSummary { get { return summary; } }

        /// <summary>
        /// Gets the right impedance.
        /// </summary>
        /// <value>The right.</value>
        public IImpedanceSession Right { get { return right; } }

        /// <summary>
        /// Builds from bytes.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <param name="buffer">The buffer.</param>
        /// <returns></returns>
        public static TympFile BuildFromBytes(string filename, byte[] buffer)
        {
            DataReader reader = new DataReader(buffer);
            // The reader is shared, and Load continues from the position just after this version
            // word.
            ushort version = reader.ReadUInt16();

            TympFile file;

            // Example: a leading value of 13 selects TympFileExt with DataFormatVersionInfo(13),
            // while 7, 10 or 16 match no branch and throw.
            if (version == 6 || version == 9)
                file = new TympFile6_9(filename, version);
            else if (version == 8)
                file = new TympFile8(filename);
            else if (version == 11)
                file = new TympFile11(filename);
            else if (version >= 12 && version <= 15)
                file = new TympFileExt(new DataFormatVersionInfo(version), filename);    // Parser for extended tymp files
            else
                throw new Exception("Data Format version is wrong - got " + version + ". This file is not compatible");

            // Load runs after construction, so fields set in the subclass constructor, such as the
            // data-format number, are already in place.
            file.Load(reader);
            return file;
        }

        /// <summary>
        /// Builds from file.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <returns></returns>
        public static TympFile BuildFromFile(string filename)
        {
            byte[] buffer;
            // FileShare.Read lets other readers keep the file open while it is loaded, and the
            // whole file goes into one buffer sized by the stream length.
            using (Stream stream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                buffer = new byte[stream.Length];
                stream.Read(buffer, 0, (int)stream.Length);
                stream.Close();
            }

            // The full path is passed on, and the constructor strips it down to the file name.
            return BuildFromBytes(filename, buffer);
        }

        internal TympFile(string filename)
        {
            // Only a backslash after the first character strips the directory: C:\data\a.dat
            // becomes a.dat, while a name whose only backslash is its first character is kept as
            // it is.
            if (filename.LastIndexOf(@"\") > 0)
            {
                filename = filename.Substring(filename.LastIndexOf(@"\") + 1);
            }

            m_filename = filename;
            version = Assembly.GetExecutingAssembly().GetName().Version; 
        }

        /// <summary>
        /// Empty in the base class; each subclass reads its own layout from the reader positioned
        /// just after the version word.
        /// </summary>
        protected virtual void Load(DataReader reader)
        {

        }
    }

    /// <summary>
    /// Layout for data format 11; its header order matches TympFile8 and TympFileExt.
    /// </summary>
    [DataContract(Namespace = "https://www.devicevendor.example/", Name = "TympFile11")]
    public class TympFile11 : TympFile
    {
        internal TympFile11(string filename)
            : base(filename)
        {
        }

        protected override void Load(DataReader reader)
        {
            // The serial number is read once and copied into each session built below.
            string serialNumber = reader.ReadString(9);

            string initials = reader.ReadString(3);
            this.summary.PatientName = initials;

            reader.ReadUInt16();    // probeToneCalibration
            m_readingTaken = reader.ReadDateTime();

            reader.ReadGuid();

            reader.ReadUInt16();

            reader.ReadUInt16();

            reader.ReadUInt16();
            // The first flag decides whether the first session block becomes the left session; the
            // second flag decides whether the right block is read at all.
            ushort dataInGood_Audiometer = reader.ReadUInt16();
            ushort leftIsValid = reader.ReadUInt16();

            reader.ReadUInt16();
            reader.ReadUInt16();

            ImpedanceSession session;
            if (dataInGood_Audiometer != 0)
            {
                session = new ImpedanceSession(true, 11, reader);
                // xCopy facts to ImpedanceSession
                session.Taken = m_readingTaken;
                session.Filename = m_filename;
                session.SerialNumber = serialNumber.ToString();
                this.left = session;
            }
            else
            {
                // When the first flag is zero a session is still built and dropped, so that the
                // reader moves past the first block before the second block is read.
                ImpedanceSession s = new ImpedanceSession(true, 11, reader);
            }

            
            // When this flag is zero the right block is not read and right stays null.
            if (leftIsValid != 0)
            {
                session = new ImpedanceSession(false, 11, reader);

                // xCopy facts to ImpedanceSession
                session.Taken = m_readingTaken;
                session.Filename = m_filename;
                session.SerialNumber = serialNumber.ToString();
                this.right = session;
            }
        }
    }

    [DataContract(Namespace = "https://www.devicevendor.example/", Name = "TympFile6_9")]
    public class TympFile6_9 : TympFile
    {
        /// <summary>
        /// Either 6 or 9, as chosen in BuildFromBytes; it sets the serial-number format, the skip
        /// size for an invalid left block and the layout passed to ImpedanceSession.
        /// </summary>
        private ushort dataFormat;

        internal TympFile6_9(string filename, ushort DataFormatVersion)
            : base(filename)
        {
            dataFormat = DataFormatVersion;
        }

        protected override void Load(DataReader reader)
        {
            string serialNumber;
            
            // Version 6 stores the serial number as one 16-bit value turned into decimal text, so
            // 1234 becomes "1234"; version 9 stores nine characters.
            if (dataFormat == 6)
                serialNumber = reader.ReadUInt16().ToString();
            else
                serialNumber = reader.ReadString(9);
            
            string initials = reader.ReadString(3);
            this.summary.PatientName = initials;

            reader.ReadUInt16();    // probeToneCalibration
            m_readingTaken = reader.ReadDateTime();

            reader.ReadGuid();

            reader.ReadUInt16();            // more measurement attributes - already loaded where version > 11 

            reader.ReadUInt16();            // more measurement attributes - already loaded where version > 11 

            reader.ReadUInt16();
            ushort dataInGood = reader.ReadUInt16();
            ushort rightIsValid = reader.ReadUInt16();

            // Only one word follows the flags here, against two in the other layouts, so the
            // session blocks start one word earlier.
            reader.ReadUInt16();
            

            ImpedanceSession session;
            
	        if (dataInGood!=0) 
            {
                session = new ImpedanceSession(true, dataFormat, reader);
                // xCopy facts to ImpedanceSession
                session.Taken = m_readingTaken;
                session.Filename = m_filename;
                session.SerialNumber = serialNumber;
                this.left = session;
            }
            else
            {
			    // An invalid left block is skipped without building a session: 428 16-bit words in
			    // the version 6 layout, 685 in the version 8 layout that version 9 uses.
			    reader.ReadUInt16Array(dataFormat == 6 ? 428 : 685);
            }
        
            if (rightIsValid != 0)
            {
                session = new ImpedanceSession(false, dataFormat, reader);

                // xCopy facts to ImpedanceSession
                session.Taken = m_readingTaken;
                session.Filename = m_filename;
                session.SerialNumber = serialNumber;

                this.right = session;            
            }
        }
    }

    [DataContract(Namespace = "https://www.devicevendor.example/", Name = "TympFile8")]
    public class TympFile8 : TympFile
    {
        internal TympFile8(string filename)
            : base(filename)
        {
        }

        protected override void Load(DataReader reader)
        {
            // Fixed at 8, the only format this class is built for, and passed to each
            // ImpedanceSession.
            ushort version = 8;

            string serialNumber = reader.ReadString(9);


            string initials = reader.ReadString(3);
            this.summary.PatientName = initials;

            reader.ReadUInt16();    // probeToneCalibration
            m_readingTaken = reader.ReadDateTime();

            reader.ReadGuid();

            reader.ReadUInt16();        // modeUpDown;

            reader.ReadUInt16();        // Skip more Get Measurement Attributes

            reader.ReadUInt16();

            ushort dataInGood = reader.ReadUInt16();
            ushort rightIsValid = reader.ReadUInt16();

            reader.ReadUInt16();
            reader.ReadUInt16();

            ImpedanceSession session;

            // need to create a dummy if there is no data!
            if (dataInGood != 0)
            {
                session = new ImpedanceSession(true, version, reader);

                // xCopy facts to ImpedanceSession
                session.Taken = m_readingTaken;
                session.Filename = m_filename;
                session.SerialNumber = serialNumber.ToString();
                this.left = session;
            }
            else
            {
                // Built and dropped only to move the reader past the first block when its flag is
                // zero.
                ImpedanceSession temp = new ImpedanceSession(true, version, reader);
            }

            if (rightIsValid != 0)
            {
                session = new ImpedanceSession(false, version, reader);

                // xCopy facts to ImpedanceSession
                session.Taken = m_readingTaken;
                session.Filename = m_filename;
                session.SerialNumber = serialNumber.ToString();
                this.right = session;
            }
        }
    }

    [Serializable]
    [DataContract(Namespace = "https://www.devicevendor.example/", Name = "TympFileExt")]
    public class TympFileExt : TympFile
    {
        /// <summary>
        /// 8192 equals 1 &lt;&lt; 13, so SCALE_BY_8192 is the shift count that matches this
        /// resolution.
        /// </summary>
        public const int PHASE_RESOLUTION = 8192;
        public const int SCALE_BY_8192 = 13;
#pragma warning disable CA1051 // Existing public field; refactor as property if API changes are acceptable
        /// <summary>
        /// Holds the data-format number, 12 to 15, from the file header; Load reads its version
        /// field.
        /// </summary>
        [DataMember()]
        public DataFormatVersionInfo dataFormatVersionInfo;
#pragma warning restore CA1051

        internal TympFileExt(DataFormatVersionInfo dataformat, string filename)
            : base(filename)
        {
            dataFormatVersionInfo = dataformat;
        }

        protected override void Load(DataReader reader)
        {
            // The format number is passed to each ImpedanceSession as a ushort, and 12 to 15 fit
            // without loss.
            int version = dataFormatVersionInfo.version;
            string serialNumber = reader.ReadString(9);

            string initials = reader.ReadString(3);
            this.summary.PatientName = initials;

            reader.ReadUInt16();    // probeToneCalibration             // measurementType
            m_readingTaken = reader.ReadDateTime();

            reader.ReadGuid();

            reader.ReadUInt16();

            reader.ReadUInt16();

            reader.ReadUInt16();
            ushort dataInGood = reader.ReadUInt16();
            ushort rightIsValid = reader.ReadUInt16();

            reader.ReadUInt16();
            reader.ReadUInt16();

            ImpedanceSession session;
            if (dataInGood != 0)
            {
                session = new ImpedanceSession(true, (ushort)version, reader);
                // xCopy facts to ImpedanceSession
                session.Taken = m_readingTaken;
                session.Filename = m_filename;
                session.SerialNumber = serialNumber.ToString();
                this.left = session;
            }
            else
            {
                // Built and dropped so the first block is consumed even when its flag is zero.
                ImpedanceSession s = new ImpedanceSession(true, (ushort)version, reader);
            }


            if (rightIsValid != 0)
            {
                session = new ImpedanceSession(false, (ushort)version, reader);

                // xCopy facts to ImpedanceSession
                session.Taken = m_readingTaken;
                session.Filename = m_filename;
                session.SerialNumber = serialNumber.ToString();
                this.right = session;
            }
        }
    }

}
