/*
 * Reflex side; TympTest8 marks its second probe-specific block as Contralateral.
 */
namespace ObdeVex.Modules.Tympanometer.Model
{
    public enum ReflexType
    {
        Ipsilateral = 0,
        Contralateral = 1,
    }
}
