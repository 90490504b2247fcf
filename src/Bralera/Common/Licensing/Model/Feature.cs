using System;

namespace Bralera.Common.Licensing.Model
{
	/// <summary>
	/// One licensed feature and the day its licence ends. Two features are equal when their names
	/// are, so a licence's feature set holds each name once.
	/// </summary>
	public class Feature
	{
		/// <summary>
		/// A feature without an end date.
		/// </summary>
		public Feature(string name) : this(name, DateTime.MaxValue)
		{
		}

		/// <summary>
		/// A feature that ends on <paramref name="expirationDate"/>; <c>default</c> means no end date.
		/// </summary>
		public Feature(string name, DateTime expirationDate)
		{
			Name = name;
			ExpirationDate = expirationDate == default ? DateTime.MaxValue : expirationDate;
		}

		public string Name { get; }

		public DateTime ExpirationDate { get; }

		public override bool Equals(object obj)
		{
			return obj is Feature other && string.Equals(Name, other.Name, StringComparison.Ordinal);
		}

		public override int GetHashCode()
		{
			return Name?.GetHashCode() ?? 0;
		}
	}
}
