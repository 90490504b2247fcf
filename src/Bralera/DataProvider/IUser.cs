/*
 * User account contract with identity, enabled and admin flags, a password hash and its salt
 * stored as strings, and a read-only sequence of linked examiners.
 */
using System;
using System.Collections.Generic;

namespace Bralera.DataProvider
{
    public interface IUser
    {
        DateTime CreateDate { get; set; }

        string Email { get; set; }

        int Id { get; set; }

        bool IsEnabled { get; set; }

        bool IsAdmin { get; set; }

        string Name { get; set; }

        Guid UniqueId { get; set; }

        DateTime UpdateDate { get; set; }

        string UserName { get; set; }

        public string PasswordHash { get; set; }

        public string Salt { get; set; }

        IEnumerable<IExaminer> Examiners { get; }
    }
}
