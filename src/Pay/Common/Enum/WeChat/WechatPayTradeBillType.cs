/*
 * Trade bill kinds: all, successful or refunded transactions.
 */
namespace QuaviNia.XTime.Site.Pay.Common.Enum.WeChat
{
    /// <summary>
    /// 微信支付交易账单类型
    /// </summary>
    public enum WechatPayTradeBillType
    {
        ALL,
        SUCCESS,
        REFUND
    }
}
