/*
 * Carries employee records as a list or a single record; either may be null.
 */
using System.Collections.Generic;

namespace Bralera.CorityIntegration.Model.Employee
{
    public class EmployeeResponse
    {
        public List<EmployeeModel> records { get; set; }
        public EmployeeModel record { get; set; }
    }
}
