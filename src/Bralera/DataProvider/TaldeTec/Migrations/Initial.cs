/*
 * Defines the first schema migration for this database. Up builds seven tables keyed by identity
 * integers and links Tests to Sessions and Sessions to Examiners and Patients through nullable
 * foreign keys, each with its own index. Down undoes all of it, removing constraints and indexes
 * before the tables they belong to. The other half of this partial class supplies the migration's
 * identity and its stored target model through IMigrationMetadata.
 */
namespace Bralera.DataProvider.TaldeTec.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Initial : DbMigration
    {
        /// <summary>
        /// Runs when this migration is applied. Every table gets an integer Id marked identity, so
        /// the database assigns keys and inserted rows need not supply one.
        /// </summary>
        public override void Up()
        {
            // Companies, Departments and JobTitles hold only their key column here, so rows in
            // them carry nothing else under this schema.
            CreateTable(
                "dbo.Companies",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.Departments",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                    })
                .PrimaryKey(t => t.Id);
            
            // Every string column uses a maxLength of 2147483647, which equals int.MaxValue, so no
            // practical cap is set on their text. Non-nullable columns such as Next5, Next7,
            // SyncAuditMode, GlobalId and LastSession need a value in each row, while the string
            // columns accept null.
            CreateTable(
                "dbo.Examiners",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Next = c.String(maxLength: 2147483647),
                        Next2 = c.String(maxLength: 2147483647),
                        Next3 = c.String(maxLength: 2147483647),
                        Next4 = c.String(maxLength: 2147483647),
                        Next5 = c.Int(nullable: false),
                        Next6 = c.String(maxLength: 2147483647),
                        Next7 = c.DateTime(nullable: false),
                        Next8 = c.String(maxLength: 2147483647),
                        Next9 = c.String(maxLength: 2147483647),
                        Next10 = c.String(maxLength: 2147483647),
                        Next11 = c.String(maxLength: 2147483647),
                        SyncAuditMode = c.Boolean(nullable: false),
                        AllowDeviceShutOff = c.Boolean(nullable: false),
                        Street = c.String(maxLength: 2147483647),
                        City = c.String(maxLength: 2147483647),
                        State = c.String(maxLength: 2147483647),
                        Country = c.String(maxLength: 2147483647),
                        ZipCode = c.String(maxLength: 2147483647),
                        Notes = c.String(maxLength: 2147483647),
                        GlobalId = c.Guid(nullable: false),
                        LastSession = c.DateTime(nullable: false),
                        ContactNumber = c.String(maxLength: 2147483647),
                        Email = c.String(maxLength: 2147483647),
                        EmployeeType = c.String(maxLength: 2147483647),
                        JobTitle = c.String(maxLength: 2147483647),
                        Manager = c.String(maxLength: 2147483647),
                        Department = c.String(maxLength: 2147483647),
                        EmployeeCode = c.String(maxLength: 2147483647),
                    })
                .PrimaryKey(t => t.Id);
            
            // ExaminerId and PatientId come from c.Int() with no nullable argument, which leaves
            // them nullable, so a session may exist without an examiner or patient. Each foreign
            // key column also gets an index for lookups and joins on it.
            CreateTable(
                "dbo.Sessions",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        EntryTimeStamp = c.DateTime(nullable: false),
                        Address = c.String(maxLength: 2147483647),
                        ExaminerId = c.Int(),
                        SyncStatus = c.String(maxLength: 2147483647),
                        GlobalId = c.Guid(nullable: false),
                        SyncAccount = c.String(maxLength: 2147483647),
                        PatientId = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Examiners", t => t.ExaminerId)
                .ForeignKey("dbo.Patients", t => t.PatientId)
                .Index(t => t.ExaminerId)
                .Index(t => t.PatientId);
            
            // SessionId is nullable, so a test row can stand alone, and Result is a nullable
            // binary column. ExaminerName and PatientName are plain strings with no foreign key,
            // so they are not checked against the Examiners or Patients tables.
            CreateTable(
                "dbo.Tests",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Result = c.Binary(),
                        Type = c.Int(nullable: false),
                        Setting = c.String(maxLength: 2147483647),
                        TestSuffix = c.String(maxLength: 2147483647),
                        ExaminerName = c.String(maxLength: 2147483647),
                        SessionId = c.Int(),
                        PatientName = c.String(maxLength: 2147483647),
                        Duration = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Sessions", t => t.SessionId)
                .Index(t => t.SessionId);
            
            // IsDeleted uses c.Boolean() with no argument and so allows null, while Deleted is
            // declared non-nullable. Together with DateOfBirth, LastContacted, DateRegistered and
            // LastMessageActivity, the non-nullable columns need a value in every inserted row.
            CreateTable(
                "dbo.Patients",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        IsDeleted = c.Boolean(),
                        VymaRefID = c.String(maxLength: 2147483647),
                        ClinicID = c.String(maxLength: 2147483647),
                        ExternalRefID = c.String(maxLength: 2147483647),
                        LastName = c.String(maxLength: 2147483647),
                        DateOfBirth = c.DateTime(nullable: false),
                        FirstName = c.String(maxLength: 2147483647),
                        Title = c.String(maxLength: 2147483647),
                        OrderinSession = c.Int(nullable: false),
                        EmailAddress = c.String(maxLength: 2147483647),
                        LastContacted = c.DateTime(nullable: false),
                        Doctor = c.String(maxLength: 2147483647),
                        DateRegistered = c.DateTime(nullable: false),
                        Manager = c.String(maxLength: 2147483647),
                        Reference = c.String(maxLength: 2147483647),
                        FamilyIncome = c.Int(nullable: false),
                        Sex = c.String(maxLength: 2147483647),
                        JobTitle = c.String(maxLength: 2147483647),
                        MessageTypes = c.String(maxLength: 2147483647),
                        MessagingEmailAddress = c.String(maxLength: 2147483647),
                        Deleted = c.Boolean(nullable: false),
                        PostTrainingSurvey = c.Boolean(nullable: false),
                        Patient_1 = c.String(maxLength: 2147483647),
                        Patient_2 = c.String(maxLength: 2147483647),
                        Patient_3 = c.String(maxLength: 2147483647),
                        Patient_4 = c.String(maxLength: 2147483647),
                        Patient_5 = c.String(maxLength: 2147483647),
                        Patient_6 = c.String(maxLength: 2147483647),
                        Patient_7 = c.String(maxLength: 2147483647),
                        Patient_8 = c.String(maxLength: 2147483647),
                        Patient_9 = c.String(maxLength: 2147483647),
                        Patient_10 = c.String(maxLength: 2147483647),
                        Patient_11 = c.String(maxLength: 2147483647),
                        Patient_12 = c.String(maxLength: 2147483647),
                        MessagingMobileNumber = c.String(maxLength: 2147483647),
                        MessagingTelephoneNumber = c.String(maxLength: 2147483647),
                        MaskedPatientID = c.String(maxLength: 2147483647),
                        GlobalId = c.Guid(nullable: false),
                        LastMessageActivity = c.DateTime(nullable: false),
                        ProviderReference = c.String(maxLength: 2147483647),
                        Language = c.String(maxLength: 2147483647),
                    })
                .PrimaryKey(t => t.Id);
            
            // JobTitles is independent of the other tables, and nothing here references it.
            CreateTable(
                "dbo.JobTitles",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                    })
                .PrimaryKey(t => t.Id);
            
        }
        
        /// <summary>
        /// Reverses Up when the database is rolled back past this migration, leaving none of the
        /// seven tables behind.
        /// </summary>
        public override void Down()
        {
            // The foreign keys must be dropped first, since SQL Server refuses to drop a table
            // that a foreign key constraint still references, such as Patients or Examiners while
            // Sessions points at them.
            DropForeignKey("dbo.Sessions", "PatientId", "dbo.Patients");
            DropForeignKey("dbo.Sessions", "ExaminerId", "dbo.Examiners");
            DropForeignKey("dbo.Tests", "SessionId", "dbo.Sessions");
            // Removes the three indexes Up created on the foreign key columns, one on
            // Tests.SessionId and two on Sessions.
            DropIndex("dbo.Tests", new[] { "SessionId" });
            DropIndex("dbo.Sessions", new[] { "PatientId" });
            DropIndex("dbo.Sessions", new[] { "ExaminerId" });
            // With no constraints left between them, the tables can be dropped in this order
            // without any of the drops failing.
            DropTable("dbo.JobTitles");
            DropTable("dbo.Patients");
            DropTable("dbo.Tests");
            DropTable("dbo.Sessions");
            DropTable("dbo.Examiners");
            DropTable("dbo.Departments");
            DropTable("dbo.Companies");
        }
    }
}
