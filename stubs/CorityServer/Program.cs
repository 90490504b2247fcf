// Starts the Cority stand-in for a try of the Cority module: listens on 127.0.0.1 (port 5080 or the
// first argument), accepts the API token "stand-in-api-token" (or the second argument) and holds a few
// employees and examiners.

using System;

namespace CorityServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            string apiToken = args.Length > 1 ? args[1] : "stand-in-api-token";

            using (var server = new CorityStandIn(port))
            {
                server.AddApiToken(apiToken);
                var building = new { id = 1, code = "B1", description = "Main building" };
                var department = new { id = 2, code = "D7", description = "Assembly" };
                server.AddEmployee(new { id = 1001, firstName = "Ann", lastName = "Lee", fullName = "Ann Lee", employeeNumber = "007", building, department });
                server.AddEmployee(new { id = 1002, firstName = "Tom", lastName = "Berg", fullName = "Tom Berg", employeeNumber = "008", building, department });
                server.AddUser(new { id = 51, firstName = "Eva", lastName = "Marsh", fullName = "Eva Marsh", loginName = "emarsh" });
                server.AddUser(new { id = 52, firstName = "Olle", lastName = "Kim", fullName = "Olle Kim", loginName = "okim" });

                Console.WriteLine("Cority stand-in at " + server.ApiUrl + ", API token " + apiToken + ". Enter ends it.");
                Console.ReadLine();
            }
        }
    }
}
