/*
 * Checks that an employee model prints as its id, a dash, then its first and last names.
 */
using Bralera.CorityIntegration.Model.Employee;
using Xunit;

namespace ObdeVex.Tests
{
    public class Part039CorityModelTests
    {
        [Fact]
        public void EmployeeShowsAsIdAndName()
        {
            Assert.Equal("42 - Ann Lee", new EmployeeModel { id = 42, firstName = "Ann", lastName = "Lee" }.ToString());
        }
    }
}
