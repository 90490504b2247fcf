/*
 * Stores a reflex curve as an array of ReflexPoint samples plus the compliance unit they share, in
 * three forms: a fixed-size binary record, nested XML, and data contract members. The binary
 * record spans 128 slots of six bytes followed by the unit. Saving pads with zero bytes after the
 * real points, and loading reads 25 points and skips the remaining slots. The XML form stores the
 * point count as an attribute so ReadXml can size the array before reading the points.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using ObdeVex.I18nResources;

namespace ObdeVex.Modules.Tympanometer.Model
{
    [Serializable]
    [DataContract(Name = "ReflexCrv", Namespace = "https://www.bralera.com/")]
    [KnownType(typeof(ReflexPoint))]
    public class ReflexCrv : IReflexCrv
    {
        [DataMember]
        public ReflexPoint[] points;
        [DataMember]
        public ComplUnit complUnit;

        public ReflexCrv(ReflexPoint[] pts, ComplUnit unit)
        {
            points = pts;
            complUnit = unit;
        }

        public ReflexCrv()
        {
            points = new ReflexPoint[]{};
            complUnit = ObdeVex.Modules.Tympanometer.Model.ComplUnit.ul;
        }
        /// <summary>
        /// Builds one point per raw sample, with times spaced 48 apart starting at 48. For example,
        /// samples [10, 20, 30] become points at times 48, 96 and 144. The unit is fixed at ul.
        /// </summary>
        public ReflexCrv(short[] StapedialProcessedDataArray)
        {
            points = new ReflexPoint[StapedialProcessedDataArray.Length];
            for (short i = 0; i < StapedialProcessedDataArray.Length; i++)
            {
                points[i] = new ReflexPoint((short)((i + 1) * 48), new ComplVal(StapedialProcessedDataArray[i]));
            }
            complUnit = ObdeVex.Modules.Tympanometer.Model.ComplUnit.ul;
        }

        /// <summary>
        /// Setting false empties the curve; setting true does nothing.
        /// </summary>
        public bool CurveHasData
        {
            get { return points != null && points.Length > 0; }
            set
            {
                if (!value)
                {
                    points = new ReflexPoint[] { };
                }
            }
        }

        /// <summary>
        /// Writes each point, then fills 6-byte zero slots until 25 * 5 + 3 = 128 slots are used;
        /// for example, 25 points get 103 padding slots. If there are more than 128 points, all of
        /// them are written with no padding. The unit record comes last.
        /// </summary>
        public void NoahSave(BinaryWriter writer)
        {
            int i;
            for (i = 0; i < points.Length; i++)
            {
                points[i].NoahSave(writer);
            }
            for (; i < 25 * 5 + 3; i++)
            {
                writer.Write(new byte[6]);
            }
            complUnit.NoahSave(writer);
        }

        /// <summary>
        /// Always yields exactly 25 points, whatever count was saved, then skips the remaining 103
        /// six-byte slots so the reader lands on the unit record.
        /// </summary>
        public static ReflexCrv NoahLoad(BinaryReader reader)
        {
            ReflexCrv retVal = new ReflexCrv {points = new ReflexPoint[25]};
            int i;
            for (i = 0; i < 25; i++)
            {
                retVal.points[i] = ReflexPoint.NoahLoad(reader);
            }
            for (; i < 25 * 5 + 3; i++)
            {
                reader.ReadBytes(6);
            }
            retVal.complUnit = ObdeVex.Modules.Tympanometer.Model.ComplUnit.NoahLoad(reader);
            return retVal;
        }

        /// <summary>
        /// Returns the internal array itself through array covariance, so element writes reach the
        /// curve, and storing a non-ReflexPoint element throws ArrayTypeMismatchException.
        /// </summary>
        public IReflexPoint[] ReflexPoints
        {
            get
            {
                IReflexPoint[] retVal = points;
                return retVal;
            }
        }

        public IComplUnit ComplUnit
        {
            get
            {
                return complUnit;
            }
        }
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads in the order WriteXml writes: the points count attribute, the Units content, count
        /// Point elements, then the closing tag.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            reader.MoveToContent();
            int count = int.Parse(reader.GetAttribute("points"));
            reader.ReadStartElement();

            complUnit = new ComplUnit();
            complUnit.ReadXml(reader);

            points = new ReflexPoint[count];
            for (int i = 0; i < count; i++)
            {
                points[i] = new ReflexPoint();
                points[i].ReadXml(reader);
            }
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter xtw)
        {
            xtw.WriteAttributeString("points", points.Length.ToString());
            xtw.WriteStartElement("Units");
            complUnit.WriteXml(xtw);
            xtw.WriteEndElement();
            foreach (var rpPoint in points)
            {
                xtw.WriteStartElement("Point");
                rpPoint.WriteXml(xtw);
                xtw.WriteEndElement();
            }
        }

        protected bool Equals(ReflexCrv other)
        {
            // Unit and length are compared first, so curves of different lengths are unequal
            // without walking their points.
            if (!Equals(complUnit, other.complUnit) || points.Length != other.points.Length)
                return false;
            for (int i = 0; i < points.Length; i++)
            {
                if (!Equals(points[i], other.points[i]))
                {
                    return false;
                }
            }
            return true;
        }
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType())
                return false;
            return Equals((ReflexCrv)obj);
        }
        public override int GetHashCode()
        {
            int hash = complUnit != null ? complUnit.GetHashCode() : 0;
            if (points != null)
                foreach (object p in points)
                    hash = unchecked(hash * 397) ^ (p != null ? p.GetHashCode() : 0);
            return hash;
        }
        public override string ToString()
        {
            return $"ComplUnit: {complUnit}, Points: {points}";
        }

    }
}
