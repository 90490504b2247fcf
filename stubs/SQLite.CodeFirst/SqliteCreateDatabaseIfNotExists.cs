// Stand-in for the SQLite.CodeFirst library (not served here): the one member the program calls, an
// initializer that creates the SQLite database file and its tables from the Entity Framework model
// when the file does not exist.

using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Infrastructure.Annotations;
using System.IO;
using System.Linq;

namespace SQLite.CodeFirst
{
    /// <summary>
    /// Creates the database from the model of <paramref name="modelBuilder"/> on first use: one table
    /// per entity set, its keys, foreign keys (with ON DELETE CASCADE where the model cascades) and
    /// the indexes named by [Index]. An existing file is left as it is.
    /// </summary>
    public class SqliteCreateDatabaseIfNotExists<TContext> : IDatabaseInitializer<TContext>
        where TContext : DbContext
    {
        private const string IndexAnnotationName = "http://schemas.microsoft.com/ado/2013/11/edm/customannotation:Index";

        private readonly DbModelBuilder modelBuilder;

        public SqliteCreateDatabaseIfNotExists(DbModelBuilder modelBuilder)
        {
            this.modelBuilder = modelBuilder;
        }

        public void InitializeDatabase(TContext context)
        {
            var connection = context.Database.Connection;
            var path = GetDataSource(connection.ConnectionString);
            if (path != ":memory:" && File.Exists(path))
            {
                return;
            }

            var storeModel = modelBuilder.Build(connection).StoreModel;
            var wasClosed = connection.State == ConnectionState.Closed;
            if (wasClosed)
            {
                // Opening the connection creates the file.
                connection.Open();
            }

            try
            {
                using (var transaction = connection.BeginTransaction())
                {
                    foreach (var statement in CreateStatements(storeModel))
                    {
                        using (var command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            command.CommandText = statement;
                            command.ExecuteNonQuery();
                        }
                    }

                    transaction.Commit();
                }
            }
            finally
            {
                if (wasClosed)
                {
                    connection.Close();
                }
            }
        }

        private static string GetDataSource(string connectionString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            return builder.TryGetValue("data source", out var dataSource) ? dataSource as string : null;
        }

        private static IEnumerable<string> CreateStatements(EdmModel storeModel)
        {
            var associations = storeModel.AssociationTypes.Where(a => a.Constraint != null).ToList();
            var indexes = new List<(string name, string table, int order, bool unique, string column)>();

            foreach (var entitySet in storeModel.Container.EntitySets)
            {
                var table = entitySet.Table ?? entitySet.Name;
                var entityType = entitySet.ElementType;
                var keys = entityType.KeyProperties;
                var lines = new List<string>();

                foreach (var property in entityType.Properties)
                {
                    // An int identity key is SQLite's rowid alias, numbered by the database.
                    if (keys.Count == 1 && keys[0] == property && property.IsStoreGeneratedIdentity)
                    {
                        lines.Add($"{Quote(property.Name)} INTEGER PRIMARY KEY AUTOINCREMENT");
                        continue;
                    }

                    lines.Add($"{Quote(property.Name)} {property.TypeName}{(property.Nullable ? string.Empty : " NOT NULL")}");
                    indexes.AddRange(IndexesOf(table, property));
                }

                if (!(keys.Count == 1 && keys[0].IsStoreGeneratedIdentity))
                {
                    lines.Add($"PRIMARY KEY ({string.Join(", ", keys.Select(k => Quote(k.Name)))})");
                }

                foreach (var association in associations.Where(a => a.Constraint.ToRole.GetEntityType() == entityType))
                {
                    var constraint = association.Constraint;
                    var principal = storeModel.Container.EntitySets.First(s => s.ElementType == constraint.FromRole.GetEntityType());
                    var onDelete = constraint.FromRole.DeleteBehavior == OperationAction.Cascade ? " ON DELETE CASCADE" : string.Empty;
                    lines.Add($"FOREIGN KEY ({string.Join(", ", constraint.ToProperties.Select(p => Quote(p.Name)))}) "
                        + $"REFERENCES {Quote(principal.Table ?? principal.Name)} ({string.Join(", ", constraint.FromProperties.Select(p => Quote(p.Name)))}){onDelete}");
                }

                yield return $"CREATE TABLE {Quote(table)} ({string.Join(", ", lines)})";
            }

            // A composite index is one statement with its columns in the order the attributes give.
            // Index names are unique in the whole database, so each is prefixed with its table.
            foreach (var index in indexes.GroupBy(i => (i.table, i.name)))
            {
                var columns = index.OrderBy(i => i.order).ToList();
                var unique = columns.Any(i => i.unique) ? "UNIQUE " : string.Empty;
                yield return $"CREATE {unique}INDEX {Quote(index.Key.table + "_" + index.Key.name)} ON {Quote(index.Key.table)} ({string.Join(", ", columns.Select(i => Quote(i.column)))})";
            }
        }

        /// <summary>
        /// Index name, table, order, uniqueness and column of each [Index] on the column.
        /// </summary>
        private static IEnumerable<(string name, string table, int order, bool unique, string column)> IndexesOf(string table, EdmProperty property)
        {
            var annotation = property.MetadataProperties.FirstOrDefault(m => m.Name == IndexAnnotationName)?.Value as IndexAnnotation;
            if (annotation == null)
            {
                yield break;
            }

            foreach (var index in annotation.Indexes)
            {
                yield return (index.Name ?? $"IX_{table}_{property.Name}", table, index.Order, index.IsUnique, property.Name);
            }
        }

        private static string Quote(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";
    }
}
