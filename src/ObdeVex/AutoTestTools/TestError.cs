/*
 * Carries an error message string that GetErrorMessage returns unchanged.
 */
namespace ObdeVex.AutoTestTools
{
    public class TestError
    {
        public TestError(string v)
        {
            this.v = v;
        }

        private string v;

        public string GetErrorMessage()
        {
            return this.v;
        }
    }
}
