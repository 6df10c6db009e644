/*
 * Loads settings from an encrypted XML file into a key–value dictionary and copies eight named
 * entries into typed properties. LoadFromFile reads the whole file and decrypts it with a Rijndael
 * key and IV derived from a fixed password and salt. It then parses the result and collects the
 * key and value children of each entry element. The named properties are filled from the
 * dictionary, while the indexer gives access to any other entry. Only LoadFromFile can set the
 * properties, so an instance built with the public constructor has them all null or zero.
 */
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

public class ConfigFile {
    private string primaryValue;
    private string secondaryValue;
    private string tertiaryValue;
    private string quaternaryValue;
    private string quinaryValue;
    private int numericValue;
    private string senaryValue;
    private string septenaryValue;
    public string PrimaryValue {
        get {
            return primaryValue;
        }
        private set {
            primaryValue = value;
        }
    }
    public string SecondaryValue {
        get {
            return secondaryValue;
        }
        private set {
            secondaryValue = value;
        }
    }
    public string TertiaryValue {
        get {
            return tertiaryValue;
        }
        private set {
            tertiaryValue = value;
        }
    }
    public string QuaternaryValue {
        get {
            return quaternaryValue;
        }
        private set {
            quaternaryValue = value;
        }
    }
    public string QuinaryValue {
        get {
            return quinaryValue;
        }
        private set {
            quinaryValue = value;
        }
    }
    public int NumericValue {
        get {
            return numericValue;
        }
        private set {
            numericValue = value;
        }
    }
    public string SenaryValue {
        get {
            return senaryValue;
        }
        private set {
            senaryValue = value;
        }
    }
    public string SeptenaryValue {
        get {
            return septenaryValue;
        }
        private set {
            septenaryValue = value;
        }
    }
    /// <summary>
    /// Returns null for an absent key instead of throwing; a key stored with no value child gives
    /// an empty string, so the two cases can be told apart.
    /// </summary>
    public string this[string key] {
        get {
            if (values.ContainsKey(key)) {
                return values[key];
            }
            return null;
        }
    }
    public static ConfigFile LoadFromFile(string path) {
        ConfigFile config = new ConfigFile();
        using (MemoryStream stream = new MemoryStream(Decrypt(File.ReadAllBytes(path), Password))) {
            // XmlResolver is null, so DTDs and external entities are not fetched while parsing;
            // whitespace is kept so InnerText values come back exactly as stored.
            XmlDocument document = new XmlDocument(){PreserveWhitespace = true, XmlResolver = null};
            document.Load(stream);
            foreach (XmlNode entry in document.GetElementsByTagName(StringTable.Get(24236))) {
                string key = null;
                string value = string.Empty;
                // If an entry has several key or value children, the last of each wins; a missing
                // value child leaves the empty string.
                foreach (XmlNode child in entry.ChildNodes) {
                    if (child.Name == StringTable.Get(24244)) {
                        key = child.InnerText;
                    } else if (child.Name == StringTable.Get(24248)) {
                        value = child.InnerText;
                    }
                }
                // Entries without a key, or with an empty one, are dropped; a repeated key
                // overwrites the earlier value.
                if (!string.IsNullOrEmpty(key)) {
                    config.values[key] = value;
                }
            }
        }
        // These lookups use the dictionary indexer, so if any of these keys is absent from the
        // file, loading throws KeyNotFoundException.
        config.PrimaryValue = config.values[StringTable.Get(24194)];
        config.SecondaryValue = config.values[StringTable.Get(24201)];
        config.TertiaryValue = config.values[StringTable.Get(24217)];
        config.QuaternaryValue = config.values[StringTable.Get(24165)];
        config.QuinaryValue = config.values[StringTable.Get(24173)];
        config.SenaryValue = config.values[StringTable.Get(24187)];
        config.SeptenaryValue = config.values[StringTable.Get(24135)];
        int number;
        // A value that is not a valid integer, including an empty one, becomes -1.
        if (int.TryParse(config.values[StringTable.Get(24143)], out number)) {
            config.NumericValue = number;
        } else {
            config.NumericValue = -1;
        }
        return config;
    }
    public override string ToString() {
        return Formatter.Format(this);
    }
    private static byte[] Decrypt(byte[] data, string password) {
        RijndaelManaged rijndael = new RijndaelManaged();
        byte[] key;
        byte[] iv;
        // Sizes are in bits; with RijndaelManaged's default 256-bit key and 128-bit block, this
        // asks for 32 key bytes and 16 IV bytes.
        DeriveKeyAndIV(password, rijndael.KeySize, out key, rijndael.BlockSize, out iv);
        rijndael.Key = key;
        rijndael.IV = iv;
        using (ICryptoTransform decryptor = rijndael.CreateDecryptor()) {
            // Uses the algorithm's default CBC mode and PKCS7 padding; a wrong key or a corrupted
            // file usually surfaces here as a CryptographicException.
            return decryptor.TransformFinalBlock(data, 0, data.Length);
        }
    }
    private static void DeriveKeyAndIV(string password, int keySize, out byte[] key, int blockSize, out byte[] iv) {
        byte[] salt = Encoding.UTF8.GetBytes(Salt);
        using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(password, salt)) {
            derive.IterationCount = 1000;
            // Key and IV come from one PBKDF2 stream, key bytes first. Reading them in the other
            // order, or changing the salt, iteration count or sizes, yields different bytes, and
            // the file no longer decrypts.
            key = derive.GetBytes(keySize / 8);
            iv = derive.GetBytes(blockSize / 8);
        }
    }
    /// <summary>
    /// Holds every entry read from the file; only LoadFromFile fills it.
    /// </summary>
    private readonly Dictionary<string, string> values = new Dictionary<string, string>();
    public ConfigFile() {
    }
    /// <summary>
    /// Both are resolved once, when the class is first used, and must match the values used to
    /// encrypt the file.
    /// </summary>
    private static readonly string Password = StringTable.Get(24148);
    private static readonly string Salt = StringTable.Get(24157);
}
