namespace QuaviNia.XTime.Site.Application.App.EnumPayments;

/// <summary>
/// 支付状态
/// </summary>
public enum PayStatus
{
    Unpaid,
    Success,
    Closed
}
