namespace QuaviNia.XTime.Site.Application.App.Dtos;

/// <summary>
/// 终端配置(以 JSON 存于 ApplicationClients.Config), 微信支付读取
/// </summary>
public class ApplicationClientConfigDto
{
    public string PlatformAppId { get; set; }
    public string PKCSCert { get; set; }
    public string PlatfromPayId { get; set; }
    public string PlatfromPaySecret { get; set; }
}
