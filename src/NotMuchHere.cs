/*
 * Turns strings into Base64 text and back with Rijndael in CBC mode. The key comes from the
 * password field and salt through Rfc2898DeriveBytes, and the IV comes from the ASCII bytes of
 * VIKey. Encrypt and Decrypt build the key and cipher the same way, so text encrypted by one
 * instance can be decrypted by any instance whose three fields match. Awake stores the instance in
 * a static field and keeps it across scene loads.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class NotMuchHere : MonoBehaviour
{
    public static NotMuchHere instance;
    public string PasswordHash = ("PASSWORD_PLACEHOLDER");
    public string SaltKey = ("SALT_PLACEHOLDER");
    public string VIKey = ("IV_PLACEHOLDER16");

    public void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }
    public string Encrypt(string plainText)
    {
        byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);
        var password = new Rfc2898DeriveBytes(PasswordHash, Encoding.ASCII.GetBytes(SaltKey));
        // Takes 32 bytes from the derived stream, which gives a 256-bit key.
        byte[] keyBytes = password.GetBytes(256 / 8);
        var symmetricKey = new RijndaelManaged() { Mode = CipherMode.CBC, Padding = PaddingMode.Zeros };
        // The IV is taken from the string's ASCII bytes and must be as long as the cipher block,
        // 16 bytes by default, or creating the encryptor throws.
        var encryptor = symmetricKey.CreateEncryptor(keyBytes, Encoding.ASCII.GetBytes(VIKey));
        byte[] cipherTextBytes;
        using (var memoryStream = new MemoryStream())
        {
            using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
            {
                cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                // The last padded block is written only by FlushFinalBlock, so the bytes are read
                // after it and none of the output is lost.
                cryptoStream.FlushFinalBlock();
                cipherTextBytes = memoryStream.ToArray();
                cryptoStream.Close();
            }
            memoryStream.Close();
        }
        return System.Convert.ToBase64String(cipherTextBytes);
    }
    public string Decrypt(string encryptedText)
    {
        byte[] cipherTextBytes = System.Convert.FromBase64String(encryptedText);
        var password = new Rfc2898DeriveBytes(PasswordHash, Encoding.ASCII.GetBytes(SaltKey));
        byte[] keyBytes = password.GetBytes(256 / 8);
        var symmetricKey = new RijndaelManaged() { Mode = CipherMode.CBC, Padding = PaddingMode.Zeros };
        var decryptor = symmetricKey.CreateDecryptor(keyBytes, Encoding.ASCII.GetBytes(VIKey));
        var memoryStream = new MemoryStream(cipherTextBytes);
        var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);
        // With zero padding the plain text is never longer than the cipher text, so a buffer of
        // that size can hold it.
        byte[] plainTextBytes = new byte[cipherTextBytes.Length];
        int decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
        memoryStream.Close();
        cryptoStream.Close();
        // Zero padding leaves NUL bytes at the end of the decrypted data, so trailing NUL
        // characters are cut off. Text that itself ends in NUL characters therefore comes back
        // without them.
        return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount).TrimEnd("\0".ToCharArray());
    }
}
