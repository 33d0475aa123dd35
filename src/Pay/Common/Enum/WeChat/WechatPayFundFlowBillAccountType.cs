/*
 * Fund account kinds used for WeChat Pay fund-flow bills.
 */
namespace QuaviNia.XTime.Site.Pay.Common.Enum.WeChat
{
    /// <summary>
    /// 微信支付资金账户类型
    /// </summary>
    public enum WechatPayFundFlowBillAccountType
    {
        BASIC,
        OPERATION,
        FEES
    }
}
