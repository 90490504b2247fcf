/*
 * Points Entity Framework at the SQLite provider. The configuration registers a resolver that
 * answers the provider-name and provider-factory lookups with SQLite singletons, and passes every
 * other service request on to the SQLite provider factory. GetServices wraps that single answer in
 * a sequence of zero or one item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Infrastructure.DependencyResolution;
using System.Data.SQLite.EF6;

namespace Bralera.DataProvider.TaldeTec.Infrastructure
{
    class SQLiteDbConfiguration : DbConfiguration
    {
        public SQLiteDbConfiguration()
        {
            AddDependencyResolver(new SQLiteDbDependencyResolver());
        }
    }

    class SQLiteDbDependencyResolver : IDbDependencyResolver
    {
        public object GetService(Type type, object key)
        {
            if (type == typeof(IProviderInvariantName))
            {
                return SQLiteProviderInvariantName.Instance;
            }

            if (type == typeof(DbProviderFactory))
            {
                return SQLiteProviderFactory.Instance;
            }                        
            
            // Any other service type is left to the SQLite provider factory, and whatever it
            // returns, including null, goes straight back to Entity Framework.
            return SQLiteProviderFactory.Instance.GetService(type);
        }

        public IEnumerable<object> GetServices(Type type, object key)
        {
            // The key is handed on, but GetService never reads it, so every key gets the same
            // answer.
            var thing = GetService(type, key);
            if (thing != null)
            {
                yield return thing;
            }
        }
    }

    public class SQLiteProviderInvariantName : IProviderInvariantName
    {
        /// <summary>
        /// The migrations configuration registers its SQL generator under this same name, so the
        /// two must stay equal.
        /// </summary>
        public const string ProviderName = "System.Data.SQLite.EF6";

        public string Name => ProviderName;

        private SQLiteProviderInvariantName()
        {
        }

        public static readonly SQLiteProviderInvariantName Instance = new SQLiteProviderInvariantName();
    }
}
