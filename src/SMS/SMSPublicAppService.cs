/*
 * Issues four-digit SMS verification codes and sends text messages through the Alibaba Cloud SMS
 * API. GetVerificationCode makes a random code and stores it in the distributed cache under a key
 * built from the mobile number. It then passes a templated message to SendMessage. SendMessage
 * reads the access credentials from configuration, builds a fresh SDK client for each call through
 * CreateClient, and turns any provider response other than OK into a BusinessException.
 */
using AlibabaCloud.OpenApiClient.Models;
using AlibabaCloud.SDK.Dysmsapi20170525;
using AlibabaCloud.SDK.Dysmsapi20170525.Models;
using AlibabaCloud.TeaUtil.Models;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using System;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Volo.Abp;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Caching;
using Volo.Abp.Uow;
using QuaviNia.XTime.Site.SMS.Public.Dtos;

namespace QuaviNia.XTime.Site.SMS
{
    /// <summary>
    /// 短信服务
    /// </summary>
    public class SMSPublicAppService : SiteAppService, ISMSPublicAppService
    {
        private readonly IDistributedCache<string> _cache;
        private readonly IConfiguration _configuration;

        public SMSPublicAppService(IDistributedCache<string> cache, IConfiguration configuration)
        {
            _cache = cache;
            _configuration = configuration;
        }

        /// <summary>
        /// 获取短信验证码
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public virtual async Task GetVerificationCode(SMSVerificationCodeRequestDto input)
        {
            // GetInt32's upper bound is exclusive, so codes run from 1000 to 9999 and always have
            // four digits.
            string verificationCode = RandomNumberGenerator.GetInt32(1000, 10000).ToString();

            // There is one entry per mobile number, so a repeat request overwrites the earlier
            // code, and the sliding window restarts its five minutes on each access. The trailing
            // false tells the ABP cache to write now rather than when the unit of work completes.
            _cache.Set(string.Format("Mobile_Verification_Code_{0}", input.Mobile), verificationCode, new DistributedCacheEntryOptions
            {
                SlidingExpiration = TimeSpan.FromMinutes(5) //滑动过期时间
            }, null, false);

            // The code is cached before sending, so it stays in the cache even when SendMessage
            // throws. TemplateParam becomes JSON such as {"code":"4821"}; because the code holds
            // only digits, it needs no escaping.
            await SendMessage(new SMSSendRequestDto()
            {
                PhoneNumbers = input.Mobile,
                SignName = "示例短信",
                //验证码
                TemplateCode = "SMS_TEMPLATE_CODE",
                TemplateParam = "{" + string.Format("\"code\":\"{0}\"", verificationCode) + "}"
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// 发送所有短信
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        [UnitOfWork]
        [RemoteService(false)]
        public async Task SendMessage(SMSSendRequestDto input)
        {
            string accessKeyId = _configuration["ALiYun:AccessKeyId"];
            string accessKeySecret = _configuration["ALiYun:AccessKeySecret"];

            Client client = CreateClient(accessKeyId, accessKeySecret);
            SendSmsRequest sendSmsRequest = new SendSmsRequest
            {
                // 短信签名
                SignName = input.SignName,
                // 需要发送到国内手机号
                PhoneNumbers = input.PhoneNumbers,
                // 短信模板
                TemplateCode = input.TemplateCode,
                // 短信模板变量对应的实际值，JSON格式
                TemplateParam = input.TemplateParam
            };
            RuntimeOptions runtime = new RuntimeOptions();
            var result = client.SendSmsWithOptions(sendSmsRequest, runtime);

            var code = result.Body.Code;
            // Any Body.Code other than OK, such as a provider error code, ends in a
            // BusinessException that carries that code in its message.
            if (code != "OK")
            {
                throw new BusinessException("Site:SMSSendError", $"短信发送失败: {code}");
            }
        }



        /**
         * 使用AK&SK初始化账号Client
         *
         * @param accessKeyId     Access Key ID
         * @param accessKeySecret Access Key Secret
         * @return Client
         */
        private static Client CreateClient(string accessKeyId, string accessKeySecret)
        {
            AlibabaCloud.OpenApiClient.Models.Config config = new AlibabaCloud.OpenApiClient.Models.Config
            {
                AccessKeyId = accessKeyId,
                AccessKeySecret = accessKeySecret,
                Endpoint = "dysmsapi.aliyuncs.com",
            };
            return new Client(config);
        }
    }
}
