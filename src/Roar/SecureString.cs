/*
 * Wraps Encrypt.encrypt and Encrypt.decrypt with one static key. Typed helpers turn ints, floats
 * and lists into text before encrypting and parse them back after decrypting, falling back to a
 * caller-given default. Lists are joined with ';' and split with empty entries removed, so items
 * must not contain ';'.
 */
using UnityEngine;
using VehicleSystem;
using System;
using System.Collections.Generic;

namespace Roar
{
    public static class SecureString
    {
        private static string key;

        /// <summary>
        /// The key is built once in the static constructor, before any helper runs.
        /// </summary>
        static SecureString()
        {
            key = "ENCRYPTION";
            key += "_KEY_PLACEHOLDER";
        }

        public static string encrypt(string text)
        {
            return Encrypt.encrypt(text, key);
        }

        public static string decrypt(string text, string def)
        {
            string dec = Encrypt.decrypt(text, key);
            // A null or empty decryption result yields def, so an encrypted empty string reads
            // back as the default.
            if (string.IsNullOrEmpty(dec))
            {
                return def;
            }
            return dec;
        }

        public static string encrypt(int val)
        {
            return encrypt(val.ToString());
        }

        public static int decrypt(string text, int def)
        {
            // A failed decryption gives an empty string, which TryParse rejects, so def comes
            // back.
            string val = decrypt(text, string.Empty);
            int test = def;
            // TryParse overwrites test even when it fails, which is why def is returned
            // explicitly.
            if (int.TryParse(val, out test))
            {
                return test;
            }
            return def;
        }

        public static string encrypt(float val)
        {
            // Invariant culture keeps "1.5" readable on comma-decimal locales; decrypt parses with
            // the same culture and also accepts thousands separators.
            return encrypt(val.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public static float decrypt(string text, float def)
        {
            string val = decrypt(text, string.Empty);
            float test = def;
            if (float.TryParse(val, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out test))
            {
                return test;
            }
            return def;
        }

        public static string encrypt(List<int> listInt)
        {
            List<string> listString = new List<string>();
            foreach (int num in listInt)
            {
                listString.Add(num.ToString());
            }
            string output = string.Join(";", listString.ToArray());
            return encrypt(output);
        }

        public static List<int> decryptIntList(string input)
        {
            string output = decrypt(input, string.Empty);
            // Items that are not integers are dropped silently; "1;x;3" decrypts to [1, 3].
            string[] strNums = output.Split(new string[]{ ";" }, StringSplitOptions.RemoveEmptyEntries);
            List<int> numbers = new List<int>();
            foreach (string num in strNums)
            {
                int val = 0;
                if (int.TryParse(num, out val))
                {
                    numbers.Add(val);
                }
            }
            return numbers;
        }

        public static string encrypt(List<string> stringList)
        {
            string output = string.Join(";", stringList.ToArray());
            return encrypt(output);
        }

        public static List<string> decryptStringList(string input)
        {
            string output = decrypt(input, string.Empty);
            // Empty items vanish on a round trip: ["a", "", "b"] comes back as ["a", "b"].
            string[] split = output.Split(new string[]{ ";" }, StringSplitOptions.RemoveEmptyEntries);
            return new List<string>(split);
        }
    }
}
