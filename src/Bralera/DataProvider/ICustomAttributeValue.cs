/*
 * Value of one custom attribute for one patient, linked through AttributeId and PatientId.
 */
using System;

namespace Bralera.DataProvider
{
    public interface ICustomAttributeValue
    {
        int AttributeId { get; set; }
        int Id { get; set; }
        int PatientId { get; set; }
        string Value { get; set; }
    }
}
