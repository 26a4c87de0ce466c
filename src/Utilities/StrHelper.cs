/*
 * String extension methods: a regular-expression check of e-mail address shape and two MD5 digests
 * of the string's UTF-8 bytes. The two hash methods use the same bytes and algorithm, so they
 * differ only in how the 16-byte digest is written out, Base64 for one and hex for the other.
 */
using System;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using Windows.Security.Cryptography;
using Windows.Security.Cryptography.Core;
using Windows.Storage.Streams;

namespace SeldaLor.Utilities
{
    /// <summary>
    /// This class helps operation for string class.
    /// </summary>
    internal static class StrHelper
    {
        /// <summary>
        /// Determines whether the email match the expected regular expression.
        /// </summary>
        /// <param name="address">The email address that you want to test.</param>
        /// <returns>True, the address is a valid email address. False, the address is not a valid email address.</returns>
        internal static bool IsValidEmail(this string address)
        {
            return new Regex(@"^[A-Z0-9a-z._%+-]+@([0-9a-zA-Z]([-\w]*[0-9a-zA-Z])?\.)+[A-Za-z]{2,}$").IsMatch(address);
        }

        /// <summary>
        /// Computes the MD5 hash of the input string as a Base64 string.
        /// </summary>
        /// <param name="value">String to hash.</param>
        /// <returns>MD5 hash of <paramref name="value"/>.</returns>
        internal static string Md5Hash(this string value)
        {
            // Hashes the UTF-8 bytes in a single HashData call; the 16-byte digest encodes to 24
            // Base64 characters including padding.
            IBuffer buffer = CryptographicBuffer.ConvertStringToBinary(value, BinaryStringEncoding.Utf8);

            // Create a HashAlgorithmProvider object.
            HashAlgorithmProvider algorithm = HashAlgorithmProvider.OpenAlgorithm(HashAlgorithmNames.Md5);
            IBuffer hashBuffer = algorithm.HashData(buffer);

            return CryptographicBuffer.EncodeToBase64String(hashBuffer);            
        }

        /// <summary>
        /// Computes the MD5 hash of the input string as a hex string.
        /// </summary>
        /// <param name="value">String to hash.</param>
        /// <returns>MD5 hash of <paramref name="value"/>.</returns>
        public static string Md5(this string value)
        {
            // Uses an incremental hash object fed with one Append; GetValueAndReset returns the
            // digest and clears the object, and the 16-byte digest becomes 32 hex characters.
            CryptographicHash hash = HashAlgorithmProvider.OpenAlgorithm(HashAlgorithmNames.Md5).CreateHash();
            IBuffer inputBuffer = CryptographicBuffer.ConvertStringToBinary(value, BinaryStringEncoding.Utf8);
            hash.Append(inputBuffer);
            // Capture the result.
            return CryptographicBuffer.EncodeToHexString(hash.GetValueAndReset());
            
        }
    }
}
