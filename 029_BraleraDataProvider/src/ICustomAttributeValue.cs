using System;

namespace Bralera.DataProvider
{
    /// <summary>
    /// Ties a value to its attribute and its patient by Guid, not by Id.
    /// </summary>
    public interface ICustomAttributeValue
    {
        Guid AttributeGuid { get; set; }
        int Id { get; set; }
        Guid PatientGuid { get; set; }
        string Value { get; set; }
    }
}
