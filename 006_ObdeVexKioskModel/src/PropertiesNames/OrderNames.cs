namespace ObdeVex.Kiosk.Model.PropertiesNames
{
    /// <summary>
    /// Property keys used to link screens by identifier.
    /// </summary>
    public enum OrderNames
    {
        Id,
        ForwardId,
        BackId,

        // Names the kiosk (011) and its editor (012) store values under as well.
        Current,
        Next,
        Previous
    }
}
