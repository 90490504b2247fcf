/*
 * Carries user records as a single record or a list; either may be null.
 */
using System.Collections.Generic;

namespace Bralera.CorityIntegration.Model.User
{
    public class UserResponse
    {
        public UserModel record { get; set; }
        public List<UserModel> records { get; set; }
    }
}
