/*
 * Names Id, ForwardId and BackId; used as keys, each member's name becomes the string key.
 */
namespace ObdeVex.Kiosk.Model.PropertiesNames
{
    public enum OrderNames
    {
        Id,
        ForwardId,
        BackId
    }
}
