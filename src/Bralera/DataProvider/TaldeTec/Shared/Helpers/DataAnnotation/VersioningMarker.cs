namespace Bralera.DataProvider.TaldeTec.Shared.Helpers.DataAnnotation
{
    /// <summary>
    /// The web API version a model belongs to; its name is the version part of the route.
    /// </summary>
    public enum VersioningMarker
    {
        V1
    }
}
