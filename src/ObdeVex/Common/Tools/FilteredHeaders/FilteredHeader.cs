/*
 * Base class for a column header that carries a filter value, raising PropertyChanged through
 * SetProperty whenever a property actually changes. Subclasses decide how FilteredValue is stored.
 * CleanFilter resets it to an empty string, which IsNullOrEmpty then reports as empty. The class
 * also decides whether the skip-default-values checkbox is shown, hiding it for a fixed set of
 * localized header names.
 */
using ObdeVex.I18nResources.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ObdeVex.Common.Tools.FilteredHeaders
{
    public abstract class FilteredHeader : INotifyPropertyChanged
    {
        /// <summary>
        /// Localized header texts for which the skip-default checkbox is hidden; they are compared
        /// with header by value.
        /// </summary>
        private static readonly IEnumerable<string> headersWithoutVisibleSkipDefaultValuesCheckbox = new[] {
            Resources.Subjects_identifier,
            Resources.Gender,
            Resources.First_name,
            Resources.Last_name
        };

        string header;
        bool skipDefaultPropertyValue;

        public FilteredHeader(string header)
        {
            this.header = header;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Header
        {
            get { return header; }
            set { SetProperty(ref header, value); }
        }

        /// <summary>
        /// Recomputed on every read, so changing Header changes visibility, but no PropertyChanged
        /// is raised for this property.
        /// </summary>
        public bool IsSkipDefaultPropertyValueCheckBoxVisible => !headersWithoutVisibleSkipDefaultValuesCheckbox.Contains(header);

        public bool SkipDefaultPropertyValue
        {
            get => skipDefaultPropertyValue;
            set => SetProperty(ref skipDefaultPropertyValue, value);
        }

        public abstract object FilteredValue { get; set; }

        public virtual void CleanFilter()
        {
            FilteredValue = string.Empty;
            SkipDefaultPropertyValue = false;
        }

        public bool IsNullOrEmpty()
        {
            // Null and an empty string both count as no filter; any other object, including an
            // empty range, does not.
            return FilteredValue == null || FilteredValue is string filterText && string.IsNullOrEmpty(filterText);
        }

        /// <summary>
        /// True only when both bounds are present and from is strictly greater: (5, 3) gives true,
        /// while (3, 3) and (null, 3) give false.
        /// </summary>
        protected static bool ShouldAdjustValues<T>(T? from, T? to) where T : struct, IComparable<T>
        {
            return from.HasValue && to.HasValue && from.Value.CompareTo(to.Value) > 0;
        }

        /// <summary>
        /// When the new value equals the old one by the default comparer, nothing is assigned, no
        /// event is raised and false is returned; the caller's member name becomes the event's
        /// property name.
        /// </summary>
        protected bool SetProperty<T>(ref T target, T value, [CallerMemberName] string propertyName = default)
        {
            if (EqualityComparer<T>.Default.Equals(target, value))
            {
                return false;
            }

            target = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }

        private void RestoreSkipDefaultProperty(FilteredHeader toRestore)
        {
            // We want to keep the default property check box state, no matter if user wants to change the filter type (for instance Length of service vs Range)
            // If one is not visible at this point we don't want to modify this property (that could lead to unintenional unchecking of the check box)
            var bothAreVisible = IsSkipDefaultPropertyValueCheckBoxVisible && toRestore.IsSkipDefaultPropertyValueCheckBoxVisible;
            if (bothAreVisible)
            {
                SkipDefaultPropertyValue = toRestore.SkipDefaultPropertyValue;
            }
        }

    }

}
