/*
 * Computes an HMAC-SHA1 signature over a set of request args. The constructor demands a non-empty
 * arg list and a non-empty key. Sign orders the args by lowercased key, joins their text with '&',
 * signs that text with the key and returns the result as Base64. ValidateSign recomputes the
 * signature for given content and key and compares it with a supplied value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Security.Cryptography;
using Windows.Security.Cryptography.Core;
using Windows.Storage.Streams;

namespace SeldaLor.Service.Http
{
    /// <summary>
    /// 表示一个HttpArg项集的签名。
    /// </summary>
    internal class HttpSignature
    {
        /// <summary>
        /// 参数项。
        /// </summary>
        private IList<HttpArg> _Args;

        /// <summary>
        /// 签名用的Key。
        /// </summary>
        private string _Key;

        /// <summary>
        /// 签名Key的头部。
        /// </summary>
        private const string Head = "ZALRANEX";

        /// <summary>
        /// 初始化HttpSignature类的新实例。
        /// </summary>
        /// <param name="args">
        /// 参数的数据集。
        /// </param>
        /// <param name="key">
        /// 签名用的Key。
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// 要签名的数据集，或者签名用的key为null。
        /// </exception>
        /// <exception cref="ArgumentException">
        /// 要签名的数据集为空的数据集，或者key是一个空字符串。
        /// </exception>
        internal HttpSignature(IList<HttpArg> args, string key)
        {
            if (args == null)
                throw new ArgumentNullException
                (
                    "args",
                    "args must not be null."
                );

            // An empty arg list is refused. CreateUri always adds its '_' arg first, so the lists
            // it passes are never empty.
            if (args.Count == 0)
                throw new ArgumentException
                (
                    "args",
                    "args must not be empty."
                );

            if (string.IsNullOrEmpty(key))
                throw new ArgumentException
                (
                    "key",
                    "key must not be null or an empty string."
                );

            _Args = args;
            _Key = key;
        }

        /// <summary>
        /// 获取签名的结果。
        /// </summary>
        /// <returns>
        /// 签名的结果。
        /// </returns>
        internal string Sign()
        {
            return Sign(GetContent(), _Key);
        }

        /// <summary>
        /// 获取构成签名的字符串。
        /// </summary>
        /// <returns>
        /// 构成签名的字符串。
        /// </returns>
        private string GetContent()
        {
            // Sorting by lowercased key makes the signed text independent of the order the args
            // were added, e.g. keys "b" then "A" are signed as A first, then b. OrderBy is stable,
            // so keys that differ only in case keep their original order.
            IOrderedEnumerable<HttpArg> args =_Args.OrderBy(pair => pair.Key.ToLowerInvariant());
            return string.Join("&", args);
        }

        /// <summary>
        /// 对指定的内容使用指定的key来做Hmac SHA1签名。
        /// </summary>
        /// <param name="content">
        /// 要做签名的数据。
        /// </param>
        /// <param name="key">
        /// 签名的密钥。
        /// </param>
        /// <returns>
        /// 签名的结果。
        /// </returns>
        private static string Sign(string content, string key)
        {
            try
            {
                // The content and the key are both converted to UTF-8 bytes before signing, so
                // non-ASCII text signs as its UTF-8 encoding.
                IBuffer bufferMessage = CryptographicBuffer.ConvertStringToBinary
                (
                    content,
                    BinaryStringEncoding.Utf8
                );

                IBuffer bufferKey = CryptographicBuffer.ConvertStringToBinary
                (
                    key,
                    BinaryStringEncoding.Utf8
                );

                MacAlgorithmProvider macAlgorithmProvider =
                        MacAlgorithmProvider.OpenAlgorithm(MacAlgorithmNames.HmacSha1);

                CryptographicKey cryptographicKey = macAlgorithmProvider.CreateKey(bufferKey);

                // HMAC-SHA1 yields 20 bytes, which Base64 encodes as a 28-character string ending
                // in one '='.
                IBuffer bufferSign = CryptographicEngine.Sign(cryptographicKey, bufferMessage);
                return CryptographicBuffer.EncodeToBase64String(bufferSign);
            }
            catch
            {
                // Any failure in the cryptography calls returns the fixed text "_" instead of
                // throwing.
                return "_";
            }
        }

        /// <summary>
        /// 验证当前内容的签名是否有效。
        /// </summary>
        /// <param name="sign">
        /// 签名的结果。
        /// </param>
        /// <param name="content">
        /// 要做签名的数据。
        /// </param>
        /// <param name="key">
        /// 签名的密钥。
        /// </param>
        /// <returns>
        /// 如果签名有效则返回true，否则返回false。
        /// </returns>
        internal static bool ValidateSign(string sign, string content, string key)
        {
            // Compares the supplied value with a freshly computed signature using ordinary string
            // equality.
            return sign == Sign(content, key);
        }
    }
}
