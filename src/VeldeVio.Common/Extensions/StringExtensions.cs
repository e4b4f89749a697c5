using System;
using System.Text;

namespace VeldeVio.Common.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// The string's UTF-8 bytes as Base64.
        /// </summary>
        public static string ToBase64String(this string value)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(value));
        }
    }
}
