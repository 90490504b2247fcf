/*
 * A coded reference holding a string code, a description, and an int id that defaults to 0.
 */
namespace Bralera.CorityIntegration.Model.Common
{
    public class TreeMasterCode
    {
        public string code { get; set; }
        public string description { get; set; }
        public int id { get; set; }
    }
}
