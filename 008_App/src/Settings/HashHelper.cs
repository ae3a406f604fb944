/*
 * Hashes a string's UTF-8 bytes with SHA-256 and returns the 32 digest bytes joined, each
 * formatted with Literals.HexFormat. Restore uses the result as the JSON property name.
 */
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using App.Constants;

namespace App.Settings
{
    public class HashHelper
    {
        public string ComputeHash(string inputString)
        {
            using (SHA256 sha256Hash = SHA256.Create())
            {
                byte[] data = sha256Hash.ComputeHash(Encoding.UTF8.GetBytes(inputString));

                StringBuilder sBuilder = new StringBuilder();
                for (int i = 0; i < data.Length; i++)
                {
                    sBuilder.Append(data[i].ToString(Literals.HexFormat()));
                }

                return sBuilder.ToString();
            }
        }
    }
}
