/*
 * Fund-flow bill request naming a client, a bill date and a fund account.
 */
using QuaviNia.XTime.Site.Pay.Common.Enum.WeChat;

namespace QuaviNia.XTime.Site.Pay.WechatPay.Dto
{
    /// <summary>
    /// 资金账单
    /// </summary>
    public class WechatPayFundFlowBillRequestDto
    {
        /// <summary>
        /// 应用客户端编码
        /// </summary>
        public string ClientId { get; set; }

        /// <summary>
        /// 账单日期，如 2024-01-31
        /// </summary>
        public string BillDate { get; set; }

        /// <summary>
        /// An unset value means BASIC, the enum's zero member.
        /// </summary>
        public WechatPayFundFlowBillAccountType AccountType { get; set; }
    }
}
