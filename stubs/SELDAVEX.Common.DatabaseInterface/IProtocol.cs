// Stand-in for the SELDAVEX common database-interface library, written from its callers (parts 044 and 045).

using System;
using System.Collections.Generic;

namespace SELDAVEX.Common.DatabaseInterface
{
    /// <summary>
    /// The protocol a session was run with.
    /// </summary>
    public interface IProtocol
    {
    }

    /// <summary>
    /// A picture kept for an examiner.
    /// </summary>
    public interface IImage
    {
    }

    /// <summary>
    /// The clinic an examiner belongs to.
    /// </summary>
    public interface IClinic
    {
    }

    /// <summary>
    /// Named properties beyond the fixed members of an object.
    /// </summary>
    public interface IPropertyCollection
    {
        IEnumerable<string> PropertyNames { get; }

        bool PropertyExists(string propertyName);

        Type GetPropertyType(string propertyName);

        object this[string propertyName] { get; set; }
    }
}
