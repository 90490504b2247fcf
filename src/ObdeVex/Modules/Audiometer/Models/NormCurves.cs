/*
 * Norm curve points, each a dB value and a percent, kept in an enumerable collection that a
 * TypeConverter turns to and from a text form such as "{20:50};{30:80}". The converter writes each
 * pair in invariant culture and joins the pairs with semicolons. When reading, it keeps only the
 * segments that parse cleanly. The elements raise property-change notifications through
 * BindableBase, so bound views see edits to Db or Percent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using Prism.Mvvm;

namespace ObdeVex.Modules.Audiometer.Models
{
    [TypeConverter(typeof(NormCurvesCollectionConverter))]
    public class NormCurvesCollection : IEnumerable<NormCurvesCollectionElement>
    {
        private IList<NormCurvesCollectionElement> normPoints;

        public NormCurvesCollection(IList<NormCurvesCollectionElement> normPoints)
        {
            // The caller's list reference is kept as is, so later changes to that list show
            // through this collection.
            this.normPoints = normPoints;
        }

        public NormCurvesCollection()
        {
            normPoints = new List<NormCurvesCollectionElement>();
        }

        public NormCurvesCollectionElement this[int i]
        {
            get => normPoints[i]; 
            set => normPoints[i] = value; 
        }

        public IEnumerator<NormCurvesCollectionElement> GetEnumerator()
        {
            foreach (var point in normPoints)
            {
                yield return point;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class NormCurvesCollectionConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext ctx, Type type)
        {
            return type == typeof(string);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext ctx, Type type)
        {
            return type == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext ctx, CultureInfo ci, object value, Type type)
        {
            // Each point becomes "{db:percent};" and the final semicolon is cut off. With points
            // (20, 50) and (30, 80) the result is "{20:50};{30:80}". A null Db or Percent is
            // written as nothing, so it gives "{:50}".
            var normPointsCollection = value as NormCurvesCollection;
            var sb = new StringBuilder();
            foreach (var normPoint in normPointsCollection)
            {
                sb.Append(FormattableString.Invariant($"{{{normPoint.Db}:{normPoint.Percent}}};"));
            }
            // Math.Max keeps an empty collection from asking for a negative length, so it yields
            // an empty string.
            return sb.ToString(0, Math.Max(0, sb.Length-1));
        }

        public override object ConvertFrom(ITypeDescriptorContext ctx, CultureInfo ci, object data)
        {
            // A null or whitespace source yields an empty collection rather than failing.
            if (data == null)
            {
                return new NormCurvesCollection();
            }
            var str = data.ToString();
            if (string.IsNullOrWhiteSpace(str))
            {
                return new NormCurvesCollection();
            }
            var points = new List<NormCurvesCollectionElement>();
            foreach (var point in str.Split(';'))
            {
                // Braces are stripped before splitting on the colon, so "{20:50}" and "20:50" are
                // read the same way.
                var pointParts = point.Replace("{", string.Empty)
                                      .Replace("}", string.Empty)
                                      .Split(':');
                // A segment is kept only when it has exactly two parts, the first parses as a
                // float and the second as a short. Empty or malformed segments are skipped
                // silently. For example, "{20:50};bad;{30:x}" yields just one point, and
                // "{20:50.5}" is dropped because 50.5 is not a short.
                if (pointParts.Length == 2 && float.TryParse(pointParts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float db) && short.TryParse(pointParts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out short percent))
                {
                    var normPointsCollectionElement = new NormCurvesCollectionElement
                                                      {
                                                          Db = db,
                                                          Percent = percent,
                                                      };
                    points.Add(normPointsCollectionElement);
                }
            }

            return new NormCurvesCollection(points);
        }
    }

    /// <summary>
    /// A single norm point. Both values are nullable doubles, and SetProperty raises
    /// PropertyChanged only when the new value differs.
    /// </summary>
    public class NormCurvesCollectionElement : BindableBase
    {
        private double? db;
        private double? percent;

        public double? Db
        {
            get => db;
            set => SetProperty(ref db, value);
        }

        public double? Percent
        {
            get => percent;
            set => SetProperty(ref percent, value);
        }
    }
}
