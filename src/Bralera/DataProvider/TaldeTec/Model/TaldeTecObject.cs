/*
 * Shared base for the TaldeTec entities: an integer key plus creation and update timestamps marked
 * required.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bralera.DataProvider.TaldeTec.Model
{
    public abstract class TaldeTecObject
    {
        [Key]
        public int Id { get; set; }
        [Required]
        public DateTime CreateDate { get; set; }
        [Required]
        public DateTime UpdateDate { get; set; }
    }
}
