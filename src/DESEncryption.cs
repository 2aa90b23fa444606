/*
 * Encrypts text with DES under a key derived from a password, and decrypts the result back.
 * Encrypt draws a random 8-byte IV and uses it as the PBKDF2 salt to derive an 8-byte key over
 * 1000 iterations. It writes the IV in clear ahead of the ciphertext and returns both as one
 * Base64 string. TryDecrypt reads that IV back, derives the same key and decrypts the rest.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class DESEncryption : IEncryption
{
    private const int Iterations = 1000;

    public string Encrypt(string plainText, string password)
    {
        // Null text throws, but empty text is allowed and still produces one padded block.
        if (plainText == null) throw new ArgumentNullException("plainText");
        if (String.IsNullOrEmpty(password)) throw new ArgumentNullException("password");

        var provider = new DESCryptoServiceProvider();
        provider.GenerateIV();

        Rfc2898DeriveBytes rfc2898 = new Rfc2898DeriveBytes(password, provider.IV, Iterations);

        byte[] key = rfc2898.GetBytes(8);

        using (var encryptedStream = new System.IO.MemoryStream())
        {
            using (var cryptoStream = new CryptoStream(encryptedStream, provider.CreateEncryptor(key, provider.IV),
                                                        CryptoStreamMode.Write))
            {
                // The IV goes straight to the memory stream, not through the CryptoStream, so the
                // output holds the IV in clear as its first 8 bytes. For 5 bytes of text, the
                // padded ciphertext is 8 bytes and the total is 16 bytes, which is 24 Base64
                // characters.
                encryptedStream.Write(provider.IV, 0, provider.IV.Length);

                var bytes = Encoding.UTF8.GetBytes(plainText);
                cryptoStream.Write(bytes, 0, bytes.Length);
                // FlushFinalBlock writes the padded last block before ToArray reads the stream;
                // without it the last block would be missing.
                cryptoStream.FlushFinalBlock();

                return Convert.ToBase64String(encryptedStream.ToArray());
            }
        }
    }

    public bool TryDecrypt(string cipherText, string password, out string plainText)
    {
        // Empty or null input gives false and an empty string instead of an exception.
        if (String.IsNullOrEmpty(cipherText) || String.IsNullOrEmpty(password))
        {
            plainText = String.Empty;
            return false;
        }

        try
        {
            var encryptedBytes = Convert.FromBase64String(cipherText);

            using (var encryptedStream = new System.IO.MemoryStream(encryptedBytes))
            {
                DESCryptoServiceProvider provider = new DESCryptoServiceProvider();

                var iv = new byte[8];
                // The first 8 bytes are the IV that Encrypt wrote, and the stream is left at the
                // start of the ciphertext.
                encryptedStream.Read(iv, 0, iv.Length);

                Rfc2898DeriveBytes rfc2898 = new Rfc2898DeriveBytes(password, iv, Iterations);

                byte[] key = rfc2898.GetBytes(8);

                using (var cryptoStream = new CryptoStream(encryptedStream, provider.CreateDecryptor(key, iv),
                                                            CryptoStreamMode.Read))
                {
                    using (var reader = new StreamReader(cryptoStream))
                    {
                        plainText = reader.ReadToEnd();
                        return true;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
            plainText = String.Empty;
            return false;
        }
    }
}
