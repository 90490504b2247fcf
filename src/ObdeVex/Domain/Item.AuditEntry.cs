/*
 * An audit record of which user ran which function, given a fresh Guid and the local time when it
 * is constructed.
 */
using System;

namespace ObdeVex.Domain
{
    public class AuditEntry
    {
        public AuditEntry()
        {
            Id = Guid.NewGuid();
            WhenDone = DateTime.Now;
        }

        public virtual System.Guid Id { get; set; }
        public virtual System.DateTime WhenDone { get; set; }
        public virtual string User { get; set; }

        public virtual string Function { get; set; }
    }
}
