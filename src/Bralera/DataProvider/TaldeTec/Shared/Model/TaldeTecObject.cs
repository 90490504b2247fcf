/*
 * Base class for the stored models, giving each a numeric Id, a Guid, create and update times, and
 * soft-delete fields.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bralera.DataProvider.TaldeTec.Shared.Model
{
    public abstract class TaldeTecObject
    {
        public DateTime CreateDate { get; set; }
        public DateTime? DeletionTimestamp { get; set; }
        public Guid Guid { get; set; }
        public int Id { get; set; }
        public bool IsDeleted { get; set; }
        public DateTime UpdateDate { get; set; }
    }
}
