/*
 * Holds a compliance curve as an array of pressure/compliance points plus one unit, and moves it
 * between three forms: a binary record (NoahSave/NoahLoad), XML through ReadXml/WriteXml, and
 * data-contract serialization of the two fields. A curve is built either from a compliance array
 * whose pressures come from each point's position, or from parallel pressure and compliance
 * arrays; both ways set the unit to ComplUnit.ul. The binary record pads the points to 250 slots
 * with ComplPoint.POINT_NOT_USED, and loading filters those sentinels back out. A saved curve of
 * up to 250 points therefore reloads with the same points in the same order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;

namespace ObdeVex.Modules.Tympanometer.Model
{
    [Serializable]
    [DataContract(Name = "ComplCrv", Namespace = "https://www.bralera.com/")]
    public class ComplCrv : IComplCrv
    {
        [DataMember]
        public ComplPoint[] complPoints;
        [DataMember]
        public ComplUnit complUnit;

        /// <summary>
        /// Used by NoahLoad, which assigns both fields itself right after construction.
        /// </summary>
        internal ComplCrv() { }

        public IComplPoint[] ComplPoint
        {
            get { return complPoints; }
        }

        public IComplUnit ComplUnit
        {
            get { return complUnit; }
        }

        /// <summary>
        /// Pressures come from the index: point i gets 200 - 6*i, so with count 3 the pressures are
        /// 200, 194 and 188. count must not exceed TympArray.Length, or the indexing throws.
        /// </summary>
        public ComplCrv(short[] TympArray, int count)
        {
            complPoints = new ComplPoint[count];
            short pressure = 200;
            for (int i = 0; i < count; i++)
            {
                var arg2 = TympArray[i];
                //ComplCrv arg1 starts at 200 then decreases by 6 to match up with arg2
                complPoints[i] = new ComplPoint(pressure, arg2);
                pressure = (short)(pressure - 6);
            }
            complUnit = ObdeVex.Modules.Tympanometer.Model.ComplUnit.ul;
        }
        
        /// <summary>
        /// Keeps the caller's array and unit as given, so later changes to that array show through
        /// this curve.
        /// </summary>
        public ComplCrv(ComplPoint[] points, ComplUnit unit)
        {
            complPoints = points;
            complUnit = unit;
        }

        /// <summary>
        /// Pairs the two arrays by index, so both must hold at least count entries.
        /// </summary>
        public ComplCrv(Int16[] TympArray, Int16[] pressureArray, Int32 count)
        {
            complPoints = new ComplPoint[count];

            //So here the TympArray[i] is the compliance and pressureArray[i] is the pressure.
            for (int i = 0; i < count; i++)
            {
                var arg2 = TympArray[i];
                var arg1 = pressureArray[i];
                complPoints[i] = new ComplPoint(arg1, arg2);
            }
            complUnit = ObdeVex.Modules.Tympanometer.Model.ComplUnit.ul;
        }
        
        //ComplCrv is 250 * 6 bytes plus the unit 2 * 2 = 1504 bytes
        public void NoahSave(BinaryWriter writer)
        {
            // Both loops share this index, so padding starts where the real points end. For 40
            // points, 40 records are written, then 210 POINT_NOT_USED records, and the unit always
            // comes last.
            var ixt = 0;
            for (; ixt < complPoints.Length; ixt++)
                complPoints[ixt].NoahSave(writer);
            for (; ixt < 250; ixt++)
                ObdeVex.Modules.Tympanometer.Model.ComplPoint.POINT_NOT_USED.NoahSave(writer);
            complUnit.NoahSave(writer);
        }

        public static ComplCrv NoahLoad(BinaryReader reader)
        {
            var crv = new ComplCrv();
            crv.complPoints = new ComplPoint[100];
            int i = 0;
            var lst = new List<ComplPoint>();
            // All 250 slots are parsed.
            for (; i < 250; i++)
            {
                // Each slot reads 6 bytes: an Int16 pressure, then a ComplVal.
                var cp = ObdeVex.Modules.Tympanometer.Model.ComplPoint.NoahLoad(reader);
                // This drops the padding written by NoahSave, so a curve of up to 250 points
                // reloads with its own length.
                if(cp.IsValid) {lst.Add(cp);}
            }
            crv.complPoints = lst.ToArray();
            // The unit follows the 250 slots, which matches the write order in NoahSave.
            crv.complUnit = ObdeVex.Modules.Tympanometer.Model.ComplUnit.NoahLoad(reader);

            return crv;
        }

        /// <summary>
        /// Two curves are equal only when their units match and every point matches at the same
        /// index, so point order matters.
        /// </summary>
        protected bool Equals(ComplCrv other)
        {
            if (!Equals(complUnit, other.complUnit))
                return false;
            if (complPoints.Length != other.complPoints.Length)
                return false;
            for (int i = 0; i < complPoints.Length; i++)
            {
                if (!Equals(complPoints[i], other.complPoints[i]))
                    return false;
            }
            return true;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((ComplCrv)obj);
        }

        /// <summary>
        /// Hashes the unit and only the point count. Curves that are Equal always share both, so
        /// the hash stays consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                return ((complUnit != null ? complUnit.GetHashCode() : 0) * 397) ^ 
                    (complPoints != null ? complPoints.Length.GetHashCode() : 0);
            }
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Expects the layout WriteXml produces: a points attribute on the current element, a Unit
        /// child, then Point children. The attribute sizes the array and drives the loop, so it
        /// must match the number of Point children.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            reader.MoveToContent();

            var cntStr = reader.GetAttribute("points");
            var cnt = int.Parse(cntStr);

            reader.ReadStartElement();

            complUnit = new ComplUnit();
            complUnit.ReadXml(reader);

            complPoints = new ComplPoint[cnt];
            for (var i = 0; i < cnt; i++)
            {
                var cp = new ComplPoint();
                cp.ReadXml(reader);

                complPoints[i] = cp;
            }
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter xtw)
        {
            // Writes onto an element the caller has already opened. The attribute has to be
            // written before any child element.
            xtw.WriteAttributeString("points", complPoints.Length.ToString());
            
            xtw.WriteStartElement("Unit");
            complUnit.WriteXml(xtw);
            xtw.WriteEndElement();

            foreach (var cp in complPoints)
            {
                xtw.WriteStartElement("Point");
                cp.WriteXml(xtw);
                xtw.WriteEndElement();
            }
        }
    }
}
