/*
 * Inserts many patients into the Patients table of an SQLite database with one hand-built
 * parameterized INSERT. The column list in the query and the static parameters array are matched
 * by position, and the VALUES clause is generated from that array. Each call opens its own
 * connection and transaction and creates the parameters once on a single command. It then
 * overwrites their values for each patient and executes the command, committing only after every
 * row has gone in, so one failure leaves none of the batch saved.
 */
using System.Threading.Tasks;
using Bralera.DataProvider.TaldeTec.Infrastructure;
using Bralera.DataProvider.TaldeTec.Providers;
using Bralera.DataProvider.Abstract;
using System.Data.SQLite;

namespace Bralera.DataProvider.TaldeTec.Patient
{
    public class SqlBasedPatientBatchCreator : TaldeTecOperation, IPatientBatchCreator
    {
        /// <summary>
        /// Built per instance from the static parameters array, which is already filled because
        /// static initializers run before any instance field initializer. The VALUES clause reads
        /// $active,$address,...,$updateDate, so the 41 columns above and the 41 names must stay in
        /// the same order. Id is not listed, so no Id is taken from the patient.
        /// </summary>
        private readonly string insertPatientQuery = $@"
                        INSERT INTO Patients( Active,
                         Address,
                         Address2,
                         Address3,
                         BillingNumber,
                         BirthDate,
                         City,
                         Country,
                         CountryId,
                         County,
                         Email,
                         ExpectedBirthDate,
                         Fax,
                         FirstName,
                         Gender,
                         ImportSource,
                         Initials,
                         InsuranceNumber,
                         Insurer,
                         IsImported,
                         IsInsured,
                         LastName,
                         Middlename,
                         Mobile,
                         MothersName,
                         Municipal,
                         Occupation,
                         PatientNo,
                         Phone,
                         Physician,
                         ReferredBy,
                         Remarks,
                         Salutation,
                         SocialSecurityNumber,
                         State,
                         Title,
                         UniqueId,
                         XmlInfo,
                         ZipCode,
                         CreateDate,
                         UpdateDate
                     )
                     VALUES (
                         {string.Join(",", parameters)})";

        /// <summary>
        /// Hands the provider to the base class; the connectionStringProvider used by both insert
        /// methods is inherited from it.
        /// </summary>
        public SqlBasedPatientBatchCreator(ConnectionStringProvider connectionStringProvider) : base(connectionStringProvider)
        {}

        /// <summary>
        /// An empty array opens a connection, runs no insert and commits an empty transaction. A
        /// null array fails at patients.Length, and a null element fails while its values are
        /// assigned.
        /// </summary>
        public void Insert(params IPatient[] patients)
        {
            using var sqlConnection = new SQLiteConnection(connectionStringProvider.ConnectionString);
            sqlConnection.Open();
            // If any insert throws, Commit is never reached, and disposing the transaction at the
            // end of scope rolls back the rows already inserted in this call.
            using var transaction = sqlConnection.BeginTransaction();
            var command = sqlConnection.CreateCommand();
            command.CommandText = insertPatientQuery;
            // Parameters are added once, and each pass only replaces their values, so a field left
            // unassigned would carry the previous patient's value.
            PrepareCommandParameters(command);
            for (int i = 0; i < patients.Length; i++)
            {
                AssignParametersValue(patients[i], command);
                command.ExecuteNonQuery();
            }

            // Commit happens only after the whole loop, making the batch all-or-nothing.
            transaction.Commit();
        }

        /// <summary>
        /// Same steps as Insert. Opening, beginning the transaction and committing stay
        /// synchronous; only the per-row executions are awaited, one at a time and in array order.
        /// </summary>
        public async Task InsertAsync(params IPatient[] patients)
        {
            using var sqlConnection = new SQLiteConnection(connectionStringProvider.ConnectionString);
            sqlConnection.Open();
            using var transaction = sqlConnection.BeginTransaction();
            var command = sqlConnection.CreateCommand();
            command.CommandText = insertPatientQuery;
            PrepareCommandParameters(command);
            for (int i = 0; i < patients.Length; i++)
            {
                AssignParametersValue(patients[i], command);
                await command.ExecuteNonQueryAsync();
            }
            transaction.Commit();
        }

        /// <summary>
        /// Copies each patient field onto the parameter of the matching name. The keys must match
        /// the entries of parameters, since those are the only parameters the command holds.
        /// </summary>
        private void AssignParametersValue(IPatient patient, SQLiteCommand command)
        {
            command.Parameters["$active"].Value = patient.Active;
            command.Parameters["$address"].Value = patient.Address;
            command.Parameters["$address2"].Value = patient.Address2;
            command.Parameters["$address3"].Value = patient.Address3;
            command.Parameters["$billingNumber"].Value = patient.BillingNumber;
            command.Parameters["$birthDate"].Value = patient.BirthDate;
            command.Parameters["$city"].Value = patient.City;
            command.Parameters["$country"].Value = patient.Country;
            command.Parameters["$countryId"].Value = patient.CountryId;
            command.Parameters["$county"].Value = patient.County;
            command.Parameters["$email"].Value = patient.Email;
            command.Parameters["$expectedBirthDate"].Value = patient.ExpectedBirthDate;
            command.Parameters["$fax"].Value = patient.Fax;
            command.Parameters["$firstName"].Value = patient.FirstName;
            command.Parameters["$gender"].Value = patient.Gender;
            command.Parameters["$importSource"].Value = patient.ImportSource;
            command.Parameters["$initials"].Value = patient.Initials;
            command.Parameters["$insuranceNumber"].Value = patient.InsuranceNumber;
            command.Parameters["$insurer"].Value = patient.Insurer;
            command.Parameters["$isImported"].Value = patient.IsImported;
            command.Parameters["$isInsured"].Value = patient.IsInsured;
            command.Parameters["$lastName"].Value = patient.LastName;
            command.Parameters["$middlename"].Value = patient.Middlename;
            command.Parameters["$mobile"].Value = patient.Mobile;
            command.Parameters["$mothersName"].Value = patient.MothersName;
            command.Parameters["$municipal"].Value = patient.Municipal;
            command.Parameters["$occupation"].Value = patient.Occupation;
            command.Parameters["$patientNo"].Value = patient.PatientNo;
            command.Parameters["$phone"].Value = patient.Phone;
            command.Parameters["$physician"].Value = patient.Physician;
            command.Parameters["$referredBy"].Value = patient.ReferredBy;
            command.Parameters["$remarks"].Value = patient.Remarks;
            command.Parameters["$salutation"].Value = patient.Salutation;
            command.Parameters["$socialSecurityNumber"].Value = patient.SocialSecurityNumber;
            command.Parameters["$state"].Value = patient.State;
            command.Parameters["$title"].Value = patient.Title;
            command.Parameters["$uniqueId"].Value = patient.UniqueId;
            command.Parameters["$xmlInfo"].Value = patient.XmlInfo;
            command.Parameters["$zipCode"].Value = patient.ZipCode;
            // Timestamps are written as the patient carries them; this code does not stamp the
            // current time.
            command.Parameters["$createDate"].Value = patient.CreateDate;
            command.Parameters["$updateDate"].Value = patient.UpdateDate;
        }

        /// <summary>
        /// Creates one parameter per name, with no value yet, in the array's order; it runs once
        /// per command before the loop.
        /// </summary>
        private void PrepareCommandParameters(SQLiteCommand command)
        {
            foreach (var parameter in parameters)
            {
                var param = command.CreateParameter();
                param.ParameterName = parameter;
                command.Parameters.Add(param);
            }
        }


        /// <summary>
        /// Static and shared by every instance, this array feeds both the VALUES clause and each
        /// command's parameter set. Adding a column means adding its name here, in the INSERT
        /// column list at the same position, and in AssignParametersValue.
        /// </summary>
        private static string[] parameters = new[]
        {
                    "$active",
                    "$address",
                    "$address2",
                    "$address3",
                    "$billingNumber",
                    "$birthDate",
                    "$city",
                    "$country",
                    "$countryId",
                    "$county",
                    "$email",
                    "$expectedBirthDate",
                    "$fax",
                    "$firstName",
                    "$gender",
                    "$importSource",
                    "$initials",
                    "$insuranceNumber",
                    "$insurer",
                    "$isImported",
                    "$isInsured",
                    "$lastName",
                    "$middlename",
                    "$mobile",
                    "$mothersName",
                    "$municipal",
                    "$occupation",
                    "$patientNo",
                    "$phone",
                    "$physician",
                    "$referredBy",
                    "$remarks",
                    "$salutation",
                    "$socialSecurityNumber",
                    "$state",
                    "$title",
                    "$uniqueId",
                    "$xmlInfo",
                    "$zipCode",
                    "$createDate",
                    "$updateDate"
        };
    }
}
