/*
 * Base for the operation classes. It holds the connection string provider, rejecting null at
 * construction, from which each call builds its own context. It also gives a helper that treats a
 * null or zero-length array as nothing to do.
 */
using Bralera.DataProvider.TaldeTec.Providers;
using System;

namespace Bralera.DataProvider.TaldeTec.Infrastructure
{
    public abstract class TaldeTecOperation
    {
        protected readonly ConnectionStringProvider connectionStringProvider;

        public TaldeTecOperation(ConnectionStringProvider connectionStringProvider)
        {
            this.connectionStringProvider = connectionStringProvider ?? throw new ArgumentNullException(nameof(connectionStringProvider));
        }

        public bool IsCollectionNullOrEmpty<T>(params T[] items) => items == null || items.Length == 0;
    }
}
