using System;

namespace Bralera.DataProvider.TaldeTec.Shared.Helpers.DataAnnotation
{
    /// <summary>
    /// Marks a shared model class with its web API version and route (see ControllerRouteResolver),
    /// its display name and whether it is enabled.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ObdevexModelAnnotation : Attribute
    {
        public ObdevexModelAnnotation(VersioningMarker version, string route, string name, bool enabled)
        {
            Version = version;
            Route = route;
            Name = name;
            Enabled = enabled;
        }

        public VersioningMarker Version { get; }

        public string Route { get; }

        public string Name { get; }

        public bool Enabled { get; }
    }
}
