/*
 * Public SMS contract: request a verification code for a mobile number, or send a templated
 * message.
 */
using Volo.Abp.Application.Services;
using QuaviNia.XTime.Site.SMS.Public.Dtos;

namespace QuaviNia.XTime.Site.SMS
{
    public interface ISMSPublicAppService : IApplicationService
    {
        Task GetVerificationCode(SMSVerificationCodeRequestDto input);
        Task SendMessage(SMSSendRequestDto input);
    }
}
