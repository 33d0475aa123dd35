/*
 * Admin keyword request and Id/Name rows for listing payment channels.
 */
namespace QuaviNia.XTime.Site.Common.Admin.Dtos;

public class PaymentChannelsListRequestDto
{
    public string Keyword { get; set; }
}

public class PaymentChannelsListResponseDto
{
    public Guid Id { get; set; }
    public string Name { get; set; }
}
