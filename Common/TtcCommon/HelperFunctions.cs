using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using WelterixCommon;

namespace TtcCommon
{
    public static class HelperFunctions
    {
        public static void SerializeObject(string path, xSerializable obj, string name)
        {
            try
            {
                obj.Serialize(path);
            }
            catch (Exception e)
            {
                Logger.Log(string.Format("Cannot save {0} to {1}: {2}", name, path, e.Message));
            }
        }

        /// <summary>
        /// Fills obj from path; answers whether it loaded.
        /// </summary>
        public static bool DeserializeObject(string path, xSerializable obj, string name)
        {
            try
            {
                obj.Deserialize(path);
                return true;
            }
            catch (Exception e)
            {
                Logger.Log(string.Format("Cannot load {0} from {1}: {2}", name, path, e.Message));
                return false;
            }
        }

        public static List<string> GetFilesRecursive(string dir, string pattern)
        {
            return new List<string>(Directory.GetFiles(dir, pattern, SearchOption.AllDirectories));
        }

        /// <summary>
        /// Reads a file obfuscated by xor with the passphrase and gives back its plain bytes.
        /// </summary>
        public static byte[] LoadR3File(string file, string passphrase)
        {
            var data = File.ReadAllBytes(file);
            var key = Encoding.UTF8.GetBytes(passphrase);
            for (int i = 0; i < data.Length; i++)
                data[i] ^= key[i % key.Length];
            return data;
        }

        /// <summary>
        /// The address held in a driver record: 16 bytes, of which an IPv4 address uses the first 4.
        /// </summary>
        public static IPAddress ToIPAddress(this byte[] bytes, bool ipv6)
        {
            if (ipv6)
                return new IPAddress(bytes);
            var v4 = new byte[4];
            Array.Copy(bytes, v4, 4);
            return new IPAddress(v4);
        }
    }
}
