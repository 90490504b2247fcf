/*
 * Names the entities to delete by Guid and flags whether the deletion is permanent.
 */
using System;

namespace Bralera.DataProvider.Api.Requests.Generic
{
    public class DeleteRequest
    {
        public Guid[] EntityGuids { get; set; }

        public bool ShouldDeletePermanently { get; set; }
    }
}
