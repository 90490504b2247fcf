/*
 * Holds one ear's impedance session: a TympTest plus when it was taken, the source file name, the
 * device serial number and which ear it is. NoahSave writes a fixed binary layout of the test,
 * zero-filled blocks and 16 reflex slots. It also writes per-slot flags and the file details as
 * strings to a separate private-data stream. NoahLoad reads both streams in the same order and
 * uses those strings to restore the flags, the metadata and the original reflex count.
 * ImpedanceSessionPair groups a left and a right session with a RecordSummary.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;
using System.Xml;

namespace ObdeVex.Modules.Tympanometer.Model
{
	[Serializable]
	[DataContract(Name = "ImpedanceSession", Namespace = "https://www.bralera.com/")]
	[Guid("9EC7F27A-B232-47a4-B7CF-072B2C04DAE5")]
	public class ImpedanceSession : IImpedanceSession
	{
		[DataMember]
		public TympTest tympTest;

		[DataMember]
		public DateTime Taken { get; set; }
		
		[DataMember]
		public String SerialNumber { get; set; }

		[DataMember]
		public String Filename { get; set; }

		[DataMember]
		public Boolean IsLeftEar { get; set; }

		public ITympTest TympTest
		{
			get { return tympTest; }
		}

        public ImpedanceSession(Boolean isleft)
		{
			IsLeftEar = isleft;	
		}

        /// <summary>
        /// False when there is no test; otherwise it reports the test's own flag.
        /// </summary>
        public bool HasChanged
        {
            get
            {
                return tympTest != null && tympTest.HasChanged;
            }
        }

		/// <summary>
		/// Parsing of the test data is handed to TympTest.Create along with the given format
		/// version.
		/// </summary>
		public ImpedanceSession(Boolean isleft, UInt16 DataFormatVersion, DataReader reader)
		{
			IsLeftEar = isleft;
			tympTest = ObdeVex.Modules.Tympanometer.Model.TympTest.Create(new DataFormatVersionInfo(DataFormatVersion), reader);
		}
        
		/// <summary>
		/// Attributes have to precede child content, so ear and date are written before the test.
		/// Filename and SerialNumber are left out when null.
		/// </summary>
		public void Export(XmlTextWriter xtw)
		{
			xtw.WriteStartElement("ImpedanceSession");

			xtw.WriteAttributeString("ear", IsLeftEar ? "left" : "right");
			xtw.WriteAttributeString("date", Taken.ToString());
		
			if (Filename != null)
				xtw.WriteAttributeString("originalFile", Filename);

			if (SerialNumber != null)
				xtw.WriteAttributeString("deviceSerialNumber", SerialNumber);

			if (tympTest != null)
				tympTest.WriteXml(xtw);

			xtw.WriteEndElement();
		}

		/// <summary>
		/// tympTest must be set. The layout is the test data, 3076 zero bytes, 16 reflex slots,
		/// then 6032 and 812 zero bytes. NoahLoad reads the test, skips the 3076 bytes and reads 16
		/// reflex records, so those sizes must change together on both sides.
		/// </summary>
		public void NoahSave(BinaryWriter writer, BinaryWriter privateData)
		{
			tympTest.NoahSave(writer);			

			writer.Write(new Byte[3076]);
			int ixt = 0;
			// Each string starts with ':' and gets one entry per slot, each followed by a comma: T
			// or F for a saved reflex and - for a padding slot. Two saved reflexes with only the
			// first performed give ":T,F,-,...,-," with 16 entries.
			string actuallyTestedReflexes = ":";
			string actuallyTestedReflexesCrv = ":";
			foreach (var reflexTest in tympTest.reflexes)
			{
				//The reflextest is saved after the main data in the impedance session blob
				reflexTest.NoahSave(writer);

				if (reflexTest.ReflexTestWasPerformed)
					actuallyTestedReflexes += "T,";
				else
					actuallyTestedReflexes += "F,";

				if (reflexTest.ReflexCrv.CurveHasData)
					actuallyTestedReflexesCrv += "T,";
				else
					actuallyTestedReflexesCrv += "F,";
								
				ixt++;
			}

			// Zero-filled slots make a list shorter than 16 still fill 16 slots, which NoahLoad
			// reads back unconditionally.
			for (; ixt < 16; ixt++)
			{
				writer.Write(new Byte[796]);
				actuallyTestedReflexes += "-,";
				actuallyTestedReflexesCrv += "-,";
			}

			if (privateData != null)
			{
				privateData.Write(actuallyTestedReflexes);
				privateData.Write(actuallyTestedReflexesCrv);
			}

			writer.Write(new Byte[6032]);
			writer.Write(new Byte[812]);

			if (privateData != null)
			{
				// Ticks keep the full DateTime precision. The three fields are comma-separated
				// after ':', and NoahLoad splits on commas and takes them by position.
				string exportedFilename = ":" + this.Taken.Ticks.ToString() + "," + Filename + "," + SerialNumber;
				if (privateData != null)
					privateData.Write(exportedFilename);
			}
		}

        /// <summary>
        /// The private reader is optional. Without it all 16 reflex slots stay in the list,
        /// including padding ones, and Taken, Filename and SerialNumber keep their defaults.
        /// </summary>
        public static ImpedanceSession NoahLoad(bool isLeft, BinaryReader rdr, BinaryReader rdrPrivate)
        {
            var imp = new ImpedanceSession();
            imp.IsLeftEar = isLeft;
	
            imp.tympTest = ObdeVex.Modules.Tympanometer.Model.TympTest.NoahLoad(rdr);
			
            rdr.ReadBytes(3076);
			
            for (var ixt = 0; ixt < 16; ixt++)
            {
                var reflex = ReflexTest.NoahLoad(rdr);
                imp.tympTest.reflexes.Add(reflex);
            }

			if (rdrPrivate != null)
            {
                int actuallyTestedReflexes = 0;
				// Which reflexeses were actually tested
				string whichReflexes = rdrPrivate.ReadString();
				// Splitting ":T,F,-,...,-," gives 17 parts with an empty last one, and only the
				// first 16 are checked. Entries other than "-" count as saved reflexes; F clears
				// ReflexTestWasPerformed, while T keeps the loaded value.
				if (whichReflexes != null && whichReflexes.Length > 0 && whichReflexes.StartsWith(":")) 
				{    
					string[] reflex = whichReflexes.Substring(1).Split(',');
					for (int i = 0; i < 16; i++)
					{
						if (reflex[i] != "-")
						{
							actuallyTestedReflexes++;
							if (reflex[i] != "T")
								imp.tympTest.reflexes[i].ReflexTestWasPerformed = false;
						}
					}
				}
                
				// Which reflexeses were actually tested
				string whichReflexesCrv = rdrPrivate.ReadString();
				if (whichReflexesCrv != null && whichReflexesCrv.Length > 0 && whichReflexesCrv.StartsWith(":")) 
				{    
                    string[] resCrv = whichReflexesCrv.Substring(1).Split(',');
                    for (int i = 0; i < 16; i++)
					{
                        // Any entry other than T, including "-", clears CurveHasData.
                        if (resCrv[i] != "T")
							imp.tympTest.reflexes[i].ReflexCrv.CurveHasData = false;
					}
				}

				string foob = rdrPrivate.ReadString();
				if (foob != null && foob.Length > 0 && foob.StartsWith(":")) 
				{
					var sp = foob.Substring(1).Split(',');
					// Parts are taken by position: ticks, then file name, then the serial number
					// when a third part exists.
					imp.Taken = new DateTime(long.Parse(sp[0]));
					imp.Filename = sp[1];
					if (sp.Length > 2)
						imp.SerialNumber = sp[2]; // not all M4R might have had this privateData. 
				}

				// Just always write back the refies to the same amount as it was when loaded
				if (actuallyTestedReflexes != 16)
				{
					// In the earlier example the count is 2, so the list keeps the first 2 loaded
					// reflexes and drops the 14 padding slots. This restores the length of the
					// list that was saved.
					var old = imp.tympTest.reflexes;
					imp.tympTest.reflexes = new System.Collections.Generic.List<ReflexTest>();
					for (int i = 0; i < actuallyTestedReflexes; i++)
						imp.tympTest.reflexes.Add(old[i]);
				}

			}
            return imp;
        }

        private ImpedanceSession()
        {
        }

        /// <summary>
        /// Compares the test, ear, time and both strings. GetHashCode combines the same five
        /// members with the 397 multiplier.
        /// </summary>
        protected bool Equals(ImpedanceSession other)
        {
            return Equals(tympTest, other.tympTest) && IsLeftEar.Equals(other.IsLeftEar) && Taken.Equals(other.Taken) && string.Equals(Filename, other.Filename) && string.Equals(SerialNumber, other.SerialNumber);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((ImpedanceSession)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = (tympTest != null ? tympTest.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ IsLeftEar.GetHashCode();
                hashCode = (hashCode * 397) ^ Taken.GetHashCode();
                hashCode = (hashCode * 397) ^ (Filename != null ? Filename.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (SerialNumber != null ? SerialNumber.GetHashCode() : 0);
                return hashCode;
            }
        }
    }

    /// <summary>
    /// Set routes each session to Left or Right by its IsLeftEar flag and skips null arguments.
    /// Passing two sessions for the same ear keeps only the second.
    /// </summary>
    public class ImpedanceSessionPair
    {
        //Null means nothing is there yet. But at least one ear must be defined.
        public RecordSummary RecordSummary;
        public ImpedanceSessionPair(ImpedanceSession a, ImpedanceSession b, RecordSummary rs)
        {
            Set(a);
            Set(b);
            this.RecordSummary = rs;
        }

        public void Set(ImpedanceSession a)
        {
            if (a == null) 
                return;

            if (a.IsLeftEar)
                Left = a;
            else
                Right = a;
        }

        public ImpedanceSession Left { get; set; }
        public ImpedanceSession Right { get; set; }

        /// <summary>
        /// Prefers the left session, and is null only when neither ear is set.
        /// </summary>
        public ImpedanceSession NonNull
        {
            get { return Left != null ? Left : Right; }
        }

        protected bool Equals(ImpedanceSessionPair other)
        {
            // Compares the summary and both ears through their Equals overrides; GetHashCode folds
            // in the same three members.
            return Equals(RecordSummary, other.RecordSummary) && Equals(Right, other.Right) && Equals(Left, other.Left);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((ImpedanceSessionPair)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = (RecordSummary != null ? RecordSummary.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Right != null ? Right.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Left != null ? Left.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
