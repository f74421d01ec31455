/*
 * Turns a string into a text code and back with a key. Each character is XORed with the repeating
 * key plus key length and written as 8 binary digits. Each 4-digit nibble is then encoded as one
 * alphabet character. decrypt runs these steps in reverse order with the same key.
 */
using UnityEngine;

namespace VehicleSystem
{
    /// <summary>
    /// encrypt: XOR with a repeating key plus key length, written as 8-bit groups, then emitted per
    /// 4-bit nibble as alphabet[nibble*4 + shift], with shift cycling 0 to 3.
    /// </summary>
    internal static class Encrypt
    {
        private const string _alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijk.mnopqrstuvwxyz-123456789+/=";

        public static string encrypt(string value, string key)
        {
            int keyIndex = 0;
            string buffer = "";

            foreach (char charA in value)
            {
                // Key characters are used in turn, wrapping back to the first.
                int charB = (charA ^ key[keyIndex]) + key.Length;
                if (++keyIndex >= key.Length)
                    keyIndex = 0;
                // Each input character gives exactly two nibbles, so the output has twice as many
                // characters as the input.
                buffer += ToBinary(charB, 8);
            }

            int shift = 0;
            string result = "";
            for (var i = 0; i < buffer.Length; i += 4)
            {
                int nibble = FromBinary(buffer.Substring(i, 4));
                // Nibble 5 at shift 2 maps to index 22. The highest index is 15*4+3 = 63.
                result += CharAt(nibble * 4 + shift);
                if (++shift > 3)
                    shift = 0;
            }

            return result;
        }

        public static string decrypt(string value, string key)
        {
            int shift = 0;
            string result = "";

            foreach (char charA in value)
            {
                // decrypt reverses the alphabet mapping with the same cycling shift; integer
                // division by 4 drops it.
                var tempA = (IndexOfChar(charA) - shift) / 4;
                result += ToBinary(tempA, 4);
                if (++shift > 3)
                    shift = 0;
            }

            int keyIndex = 0;
            string buffer = "";
            for (var i = 0; i < result.Length; i += 8)
            {
                // Trailing digits that do not fill a whole 8-digit group are dropped.
                if (i + 8 > result.Length) break;
                var tempA = FromBinary(result.Substring(i, 8));
                var tempB = (tempA - key.Length) ^ key[keyIndex];
                if (++keyIndex >= key.Length)
                    keyIndex = 0;
                buffer += (char)tempB;
            }
            return buffer;
        }

        private static int IndexOfChar(char i)
        {
            return _alphabet.IndexOf(i);
        }

        private static string CharAt(int i)
        {
            if (i > _alphabet.Length) return "=";
            return _alphabet[i].ToString();
        }

        /// <summary>
        /// Writes i in binary, most significant digit first, padded with zeros to paddingSize. For
        /// example, 5 with size 8 gives 00000101.
        /// </summary>
        private static string ToBinary(int i, int paddingSize)
        {
            string temp = "";
            while (i > 0)
            {
                temp += (i % 2).ToString();
                i /= 2;
            }

            string buffer = "";
            foreach (char charB in temp)
            {
                buffer = charB.ToString() + buffer;
            }
            return new string('0', paddingSize - buffer.Length) + buffer;
        }

        private static int FromBinary(string value)
        {
            return System.Convert.ToInt32(value, 2);
        }
    }

}
