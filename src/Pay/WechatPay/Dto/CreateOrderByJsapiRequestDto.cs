/*
 * JSAPI order request: app record id, merchant trade number, description, integer amount,
 * currency, payer OpenId and notification URL.
 */
namespace QuaviNia.XTime.Site.Pay.WechatPay.Dto
{
    /// <summary>
    /// jsapi 下单
    /// </summary>
    public class CreateOrderByJsapiRequestDto
    {
        public Guid AppId { get; set; }

        public string OutTradeNumber { get; set; }

        public string Description { get; set; }

        public int Amount { get; set; }

        public string Currency { get; set; }

        public string OpenId { get; set; }

        public string NotifyUrl { get; set; }
    }
}
