using System.IO;
using System.Security.Cryptography;

namespace ETModel
{
    public static class MD5Helper
    {
        /// <summary>
        /// The file's MD5 as 32 lower-case hex digits, the form Version.txt lists.
        /// </summary>
        public static string CalculateFileMD5(string filePath)
        {
            using (FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (MD5 md5 = MD5.Create())
            {
                return md5.ComputeHash(file).ToHex("x2");
            }
        }
    }
}
