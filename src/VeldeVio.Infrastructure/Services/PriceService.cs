/*
 * Converts an MRP number to and from a short string in which each character is one digit in base
 * _alphabet.Length, with the digit value being the character's index.
 */
using VeldeVio.Application.Contracts;
using System;
using System.Text;

namespace VeldeVio.Infrastructure.Services
{
    public class PriceService : IPriceService
    {
        private const string _alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789!\"%&'*+-./_,:;=<>?";
        
        public int DecodeMrp(string code)
        {
            if (code.Length < 26)
                return 0;

            // The price is the four characters at offsets 22 to 25, read most significant first;
            // codes shorter than 26 characters decode to 0.
            var str = code.Substring(22, 4);

            var mrp = 0;

            for (var i = 0; i < str.Length; i++)
            {
                var power = str.Length - i - 1;
                var idx = _alphabet.IndexOf(str[i]);
                var num = Math.Pow(_alphabet.Length, power) * idx;
                mrp += (int)num;
            }

            return mrp;
        }

        public string EncodeMrp(int mrp)
        {
            // 0 encodes as an empty string rather than as a digit.
            if (mrp == 0)
                return string.Empty;

            var sb = new StringBuilder();

            while (mrp != 0)
            {
                mrp = Math.DivRem(mrp, _alphabet.Length, out var remainder);
                sb.Insert(0, _alphabet[remainder]);
            }

            // The leading 'A' is a zero digit that adds nothing when decoded; EncodeMrp(1)
            // produces 'B' in the loop and returns "AB".
            sb.Insert(0, _alphabet[0]);
            return sb.ToString();
        }
        
    }
}
