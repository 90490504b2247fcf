namespace Bralera.DataProvider.TaldeTec.Migrations {
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.3.0")]
    public sealed class AddingDepartmentName : DbMigration, IMigrationMetadata {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddingDepartmentName));
        
        string IMigrationMetadata.Id {
            get { return "202203071045341_AddingDepartmentName"; }
        }
        
        string IMigrationMetadata.Source {
            get { return null; }
        }
        
        string IMigrationMetadata.Target {
            get { return Resources.GetString("Target"); }
        }
        
        public override void Up() {
            AddColumn("dbo.Departments", "DepartmentName", c => c.String());
        }
        
        public override void Down() {
            DropColumn("dbo.Departments", "DepartmentName");
        }
    }
}
