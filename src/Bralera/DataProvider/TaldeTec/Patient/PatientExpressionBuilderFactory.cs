/*
 * Hands out a fresh, empty PatientExpressionBuilder on each CreateNew call.
 */
namespace Bralera.DataProvider.TaldeTec.Patient
{
    public class PatientExpressionBuilderFactory
    {
        public PatientExpressionBuilder CreateNew()
        {
            return new PatientExpressionBuilder();
        }
    }
}
