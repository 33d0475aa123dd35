namespace QuaviNia.XTime.Site.Pay.WechatPay.Dto
{
    /// <summary>
    /// 回调验签和解密
    /// </summary>
    public class WechatPayNotifyValidDecryptRequestDto
    {
        public Guid AppId { get; set; }

        /// <summary>
        /// 回调请求头
        /// </summary>
        public IHeaderDictionary Heads { get; set; }

        /// <summary>
        /// 回调请求体原文
        /// </summary>
        public string Content { get; set; }
    }
}
