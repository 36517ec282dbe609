/*
 * Builds text identifiers from the current user name, the clock and randomly salted hashes.
 * GenerateNewID scrambles the upper-cased user name with a shifted alphabet table, replaces the
 * characters RemoveIllegal lists and keeps at most eight characters. It then appends the year, a
 * five-character date and time code and two five-character hash fragments, joined by underscores.
 * The constructor makes one such ID, and the id property returns it unchanged.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace GTK.WELRITIA.Core
{
    public class GDBID : IGDBID
    {
        private string p_id;
        public string id { get { return p_id; } }

        public GDBID()
        {
            p_id = GenerateNewID();
        }

        public string GenerateNewID()
        {
            string newid;

            string userFirst8 = System.Environment.UserName.ToUpper();

            userFirst8 = SimpleCrypt(userFirst8);

           

            newid = RemoveIllegal(userFirst8);

            // Keeps at most the first eight characters, so a ten-character scrambled name is cut
            // to eight and a five-character one is kept whole.
            string userCode = newid.Substring(0, newid.Length > 8 ? 8 : newid.Length);


            newid = userCode + DateTime.Now.Year;
            // Each GeneratePart call hashes with fresh random salt, so the two fragments differ
            // between calls even for the same seed text.
            newid = newid + "_" + DateToString() + "_" + GeneratePart(DateTime.Now.TimeOfDay.ToString()) + "_" + GeneratePart(DateTime.Now.ToString());

            return newid;
        }

        /// <summary>
        /// Replaces each character found in the table with the one 1 + i places after its first
        /// occurrence, where i is its position in the string; characters not in the table pass
        /// through. For example, "AB" becomes "BD": A sits at 36, so position 0 gives index 37,
        /// which is B, and B sits at 37, so position 1 gives index 39, which is D. The table
        /// repeats so that indexes past Z land in the next copy; Z at position 0 becomes 1.
        /// </summary>
        private static string SimpleCrypt(string str)
        {
            string source = "1234567890abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";

            string res = "";

            for (int i = 0; i < str.Length; i++)
            {
                char c = str[i];
                int index = source.IndexOf(c);
                if (index < 0)
                {
                    res += c;
                }
                else
                {
                    res += source[index + 1 + i];

                }
            }

            return res;
        }

        /// <summary>
        /// Turns month, day, hour, minute and second each into one table character by using the
        /// value as an index. For example, hour 0 gives 1, month 12 gives c and minute 59 gives X.
        /// Every value stays below 62, so only the first copy of the table is reached.
        /// </summary>
        private string DateToString()
        {
            string source = "1234567890abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";

            int month = DateTime.Now.Month;
            int day = DateTime.Now.Day;
            int hour = DateTime.Now.Hour; 
            int minute = DateTime.Now.Minute;
            int second = DateTime.Now.Second;

            

            string res = source.Substring(month,1);
            res = res + source.Substring(day, 1);
            res = res + source.Substring(hour, 1);
            res = res + source.Substring(minute, 1);
            res = res + source.Substring(second, 1);
            return res;
        }

        /// <summary>
        /// Maps underscore, backslash, double quote, slash, plus and minus to X, 9, 1, 2, 7 and 3,
        /// so underscores in the ID appear only as its own separators.
        /// </summary>
        private string RemoveIllegal(string s)
        {
            string newstring = s;
            newstring = newstring.Replace("_", "X");
            newstring = newstring.Replace(@"\", "9");
            newstring = newstring.Replace("\"", "1");
            newstring = newstring.Replace("/", "2");
            newstring = newstring.Replace("+", "7");
            newstring = newstring.Replace(@"\", "9");
            newstring = newstring.Replace("-", "3");
            return newstring;
        }

        private string GeneratePart(string seed)
        {
            // The first five Base64 characters come from the leading hash bytes, not the salt.
            // Base64 can yield + and /, which become 7 and 2 below.
            string p = ComputeHash(seed, "md5", null).Substring(0, 5);
            p = p.Replace("_", "X");
            p = p.Replace(@"\", "9");
            p = p.Replace("\"", "1");
            p = p.Replace("/", "2");
            p = p.Replace("+", "7");
            p = p.Replace(@"\", "9");
            p = p.Replace("-", "3");
            return p;
        }

        /// <summary>
        /// Hashes the UTF-8 text followed by the salt and returns Base64 of the hash bytes followed
        /// by the same salt, so the salt can be read back from the tail. Without a salt, 4 to 7
        /// random non-zero bytes are made, since Random.Next excludes its upper bound. An unknown
        /// or null algorithm name falls back to MD5, whose 16 bytes plus a 4-byte salt make 20
        /// bytes, which encode to 28 Base64 characters.
        /// </summary>
        public static string ComputeHash(string plainText, string hashAlgorithm, byte[] saltBytes)
        {
            if (saltBytes == null)
            {
                int minSaltSize = 4;
                int maxSaltSize = 8;
                Random random = new Random();
                int saltSize = random.Next(minSaltSize, maxSaltSize);

                saltBytes = new byte[saltSize];

                RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();

                rng.GetNonZeroBytes(saltBytes);
            }

            byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);

            byte[] plainTextWithSaltBytes = new byte[plainTextBytes.Length + saltBytes.Length];

            for (int i = 0; i < plainTextBytes.Length; i++)
            {
                plainTextWithSaltBytes[i] = plainTextBytes[i];
            }

            for (int i = 0; i < saltBytes.Length; i++)
            {
                plainTextWithSaltBytes[plainTextBytes.Length + i] = saltBytes[i];
            }

            HashAlgorithm hash = null;

            switch ((hashAlgorithm ?? "").ToUpper())
            {
                case "SHA1":
                    hash = new SHA1Managed();
                    break;
                case "SHA256":
                    hash = new SHA256Managed();
                    break;
                case "SHA384":
                    hash = new SHA384Managed();
                    break;
                case "SHA512":
                    hash = new SHA512Managed();
                    break;
                default:
                    hash = new MD5CryptoServiceProvider();
                    break;
            }

            byte[] hashBytes = hash.ComputeHash(plainTextWithSaltBytes);

            byte[] hashWithSaltBytes = new byte[hashBytes.Length + saltBytes.Length];

            for (int i = 0; i < hashBytes.Length; i++)
            {
                hashWithSaltBytes[i] = hashBytes[i];
            }

            for (int i = 0; i < saltBytes.Length; i++)
            {
                hashWithSaltBytes[hashBytes.Length + i] = saltBytes[i];
            }

            string hashValue = Convert.ToBase64String(hashWithSaltBytes);

            return hashValue;
        }
    }
}
