using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;

namespace ObdeVex.Common.Services
{
    /// <summary>
    /// The UI language of the program: the cultures the string resources are translated into, and
    /// the culture they are read in.
    /// </summary>
    public class LocalizationService : ILocalizationService
    {
        private readonly Action<string> cultureChanged;
        private readonly PropertyInfo cultureProperty;
        private readonly ResourceManager resourceManager;

        /// <summary>
        /// <paramref name="resourcesType"/> is a generated resources class (static
        /// <c>ResourceManager</c> and <c>Culture</c>). A non-empty
        /// <paramref name="initialCultureName"/> is made the UI culture at once;
        /// <paramref name="cultureChanged"/> is told the name of each culture set later.
        /// </summary>
        public LocalizationService(Type resourcesType, string initialCultureName, Action<string> cultureChanged)
        {
            if (resourcesType == null)
            {
                throw new ArgumentNullException(nameof(resourcesType));
            }

            const BindingFlags staticMember = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            resourceManager = (ResourceManager)resourcesType.GetProperty("ResourceManager", staticMember)?.GetValue(null)
                ?? throw new ArgumentException("The type has no ResourceManager.", nameof(resourcesType));
            cultureProperty = resourcesType.GetProperty("Culture", staticMember);
            this.cultureChanged = cultureChanged;

            if (!string.IsNullOrEmpty(initialCultureName))
            {
                ApplyCulture(CultureInfo.GetCultureInfo(initialCultureName));
            }
        }

        /// <summary>
        /// The cultures that have resources of their own (the invariant culture for the neutral
        /// resources).
        /// </summary>
        public IEnumerable<CultureInfo> AvailableLocalizations
        {
            get
            {
                return CultureInfo.GetCultures(CultureTypes.AllCultures)
                    .Where(HasResources)
                    .ToList();
            }
        }

        public CultureInfo GetCurrentCultureInfo()
        {
            return Thread.CurrentThread.CurrentUICulture;
        }

        /// <summary>
        /// Makes the culture the UI culture of the program and of the resources, and reports it.
        /// </summary>
        public void SetCurrentCultureInfo(CultureInfo value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            ApplyCulture(value);
            cultureChanged?.Invoke(value.Name);
        }

        private void ApplyCulture(CultureInfo culture)
        {
            Thread.CurrentThread.CurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            cultureProperty?.SetValue(null, culture);
        }

        private bool HasResources(CultureInfo culture)
        {
            try
            {
                return resourceManager.GetResourceSet(culture, true, false) != null;
            }
            catch (CultureNotFoundException)
            {
                return false;
            }
        }
    }
}
