namespace QuaviNia.XTime.Site.Enum.Pay;

/// <summary>
/// 退款状态
/// </summary>
public enum RefundStatus
{
    Processing,
    Success,
    Closed,
    Abnormal
}
