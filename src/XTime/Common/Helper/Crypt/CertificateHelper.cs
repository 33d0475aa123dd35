using System.Security.Cryptography.X509Certificates;

namespace QuaviNia.XTime.Common.Helper.Crypt;

/// <summary>
/// 证书帮助类
/// </summary>
public static class CertificateHelper
{
    /// <summary>
    /// 商户证书（base64 的 PKCS#12，密码为商户号）-> [私钥 PEM, 序列号]；读不出时私钥为 null
    /// </summary>
    public static string[] GetPrivateKeyAndSerialNumber(string pkcsCert, string merchantId)
    {
        try
        {
            using var certificate = X509CertificateLoader.LoadPkcs12(Convert.FromBase64String(pkcsCert), merchantId, X509KeyStorageFlags.Exportable);
            using var privateKey = certificate.GetRSAPrivateKey();
            return new[] { privateKey.ExportPkcs8PrivateKeyPem(), certificate.SerialNumber };
        }
        catch (Exception)
        {
            return new string[2];
        }
    }
}
