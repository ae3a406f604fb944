/*
 * Combines several files into one SHA-256 value. Each existing file's digest, with
 * Literals.Separator removed, is appended to a string, and that string is hashed again. Path order
 * therefore changes the result, and missing files are skipped silently, so nonexistent paths still
 * produce a value.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using App.Constants;

namespace App.Settings
{
    public class PublicHashHelper
    {
        public string ComputeFilesHash(string[] pths)
        {
            using (SHA256 sha256Hash = SHA256.Create())
            {
                StringBuilder combinedHash = new StringBuilder();

                foreach (var filePath in pths)
                {
                    // Reads each file whole into memory before hashing it.
                    if (File.Exists(filePath))
                    {
                        byte[] fileBytes = File.ReadAllBytes(filePath);
                        string fileHash = BitConverter.ToString(sha256Hash.ComputeHash(fileBytes)).Replace(Literals.Separator(), string.Empty);
                        combinedHash.Append(fileHash);
                    }
                }
                byte[] combinedHashBytes = Encoding.UTF8.GetBytes(combinedHash.ToString());

                return BitConverter.ToString(sha256Hash.ComputeHash(combinedHashBytes)).Replace(Literals.Separator(), string.Empty);
            }
        }
    }
}
