// Stand-in for SKIT.FlurlHttpClient.Wechat.TenpayV3.Settings: the platform-certificate store.
using System.Collections.Concurrent;
using SKIT.FlurlHttpClient.Wechat.TenpayV3.Models;

namespace SKIT.FlurlHttpClient.Wechat.TenpayV3.Settings;

public struct CertificateEntry
{
    public CertificateEntry(QueryCertificatesResponse.Types.Certificate certificate)
    {
        SerialNumber = certificate.SerialNumber;
        Certificate = certificate.EncryptCertificate.CipherText;
        ExpireTime = certificate.ExpireTime;
    }

    public string SerialNumber { get; }

    /// <summary>
    /// PEM when the response was decrypted first.
    /// </summary>
    public string Certificate { get; }

    public DateTimeOffset ExpireTime { get; }
}

public abstract class CertificateManager
{
    public abstract IEnumerable<CertificateEntry> AllEntries();
    public abstract void AddEntry(CertificateEntry entry);
    public abstract CertificateEntry? GetEntry(string serialNumber);
}

public class InMemoryCertificateManager : CertificateManager
{
    private readonly ConcurrentDictionary<string, CertificateEntry> _entries = new();

    public override IEnumerable<CertificateEntry> AllEntries() => _entries.Values;
    public override void AddEntry(CertificateEntry entry) => _entries[entry.SerialNumber] = entry;
    public override CertificateEntry? GetEntry(string serialNumber) => _entries.TryGetValue(serialNumber, out var entry) ? entry : null;
}
