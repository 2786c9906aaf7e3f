/*
 * Holds a user's name, id, email and tenant as settable strings; the parameterless constructor
 * leaves all four null.
 */
using System.Security.Cryptography;

namespace PeldaVex.Mobile.Login.Models
{
    public class User
    {
        public User() { }
        /// <summary>
        /// The argument order is name, id, email, tenant, which matches the call in
        /// LoginMaster.GetLoggedInUser.
        /// </summary>
        public User(string name, string userId, string email, string tenant)
        {
            Name = name;
            UserId = userId;
            Email = email;
            Tenant = tenant;
        }
        public string Name { get; set; }
        public string UserId { get; set; }
        public string Email { get; set; }
        public string Tenant { get; set; }

        void storeUid(string userId)
        {
        }
    }
}
