// Stand-in for SKIT.FlurlHttpClient.Wechat.TenpayV3.Utilities: AEAD_AES_256_GCM with the merchant v3 key (cipher text = base64 of data + 16-byte tag).
using System.Security.Cryptography;
using System.Text;

namespace SKIT.FlurlHttpClient.Wechat.TenpayV3.Utilities;

public static class AESUtility
{
    public static string Encrypt(string key, string nonce, string associatedData, string plainText)
    {
        var plain = Encoding.UTF8.GetBytes(plainText);
        var data = new byte[plain.Length + 16];
        using var aes = new AesGcm(Encoding.UTF8.GetBytes(key), 16);
        aes.Encrypt(Encoding.UTF8.GetBytes(nonce), plain, data.AsSpan(0, plain.Length), data.AsSpan(plain.Length), Encoding.UTF8.GetBytes(associatedData ?? ""));
        return Convert.ToBase64String(data);
    }

    public static string Decrypt(string key, string nonce, string associatedData, string cipherText)
    {
        var data = Convert.FromBase64String(cipherText);
        var plain = new byte[data.Length - 16];
        using var aes = new AesGcm(Encoding.UTF8.GetBytes(key), 16);
        aes.Decrypt(Encoding.UTF8.GetBytes(nonce), data.AsSpan(0, plain.Length), data.AsSpan(plain.Length), plain, Encoding.UTF8.GetBytes(associatedData ?? ""));
        return Encoding.UTF8.GetString(plain);
    }
}
