/*
 * Derives password hashes from a password and a salt, and checks a password against a stored hash
 * and salt. EncodePassword runs PBKDF2 and then SHA-512, and returns both the hash and the salt as
 * Base64 strings in a PasswordHashWithSalt. ArePasswordsEqual encodes the password again with the
 * stored salt and relies on that type's value equality.
 */
using System;
using System.Security.Cryptography;

namespace Bralera.DataProvider.Cryptography
{
    public class PasswordEncoder
    {
        private readonly SaltGenerator saltGenerator;
        private const int defaultIterations = 1000;

        public PasswordEncoder(SaltGenerator saltGenerator)
        {
            this.saltGenerator = saltGenerator;
        }

        /// <summary>
        /// A null or whitespace salt always gives false, because a new salt is generated and the
        /// two salt strings then differ.
        /// </summary>
        public bool ArePasswordsEqual(string sourcePassword, string comparedHash, string salt)
        {
            var sourcePasswordHash = EncodePassword(sourcePassword, salt);
            var comparedPasswordHash = new PasswordHashWithSalt(comparedHash, salt);

            return sourcePasswordHash == comparedPasswordHash;
        }
        
        public PasswordHashWithSalt EncodePassword(string sourcePassword, string? salt = null)
        {
            // Null and empty passwords are both rejected with ArgumentNullException.
            if (string.IsNullOrEmpty(sourcePassword)) 
            {
                throw new ArgumentNullException(nameof(sourcePassword));
            }

            byte[] saltBytes;

            // A missing salt gets a fresh 64-byte salt; a given salt must be Base64, or
            // FromBase64String throws.
            if (string.IsNullOrWhiteSpace(salt))
            {
                saltBytes = saltGenerator.GetSalt();
            }
            else
            {
                saltBytes = Convert.FromBase64String(salt);
            }

            var hashAlgorithm = SHA512.Create();

            var pbkdf2 = new Rfc2898DeriveBytes(sourcePassword, saltBytes, defaultIterations);
            var hashBytes = pbkdf2.GetBytes(128);
            // The 128 bytes from PBKDF2 are hashed again with SHA-512, so the stored hash is
            // always 64 bytes, which is 88 Base64 characters.
            var hashedPassword = Convert.ToBase64String(hashAlgorithm.ComputeHash(hashBytes));

            return new PasswordHashWithSalt(hashedPassword, Convert.ToBase64String(saltBytes));
        }
    }

    public class PasswordHashWithSalt
    {

        public PasswordHashWithSalt(string hashedPassword, string salt)
        {
            HashedPassword = hashedPassword;
            Salt = salt;
        }

        public string HashedPassword { get; }

        public string Salt { get; }

        public static bool operator !=(PasswordHashWithSalt? left, PasswordHashWithSalt? right) => !(left == right);

        public static bool operator ==(PasswordHashWithSalt? left, PasswordHashWithSalt? right) => Equals(left, right);

        public override bool Equals(object? obj)
        {
            if (obj is null)
            {
                return false;
            }

            return obj is PasswordHashWithSalt hashWithSalt && HashedPassword == hashWithSalt.HashedPassword && Salt == hashWithSalt.Salt;
        }

        public override int GetHashCode() => HashCode.Combine(HashedPassword, Salt);
    }
}
