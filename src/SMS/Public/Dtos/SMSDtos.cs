/*
 * SMS request shapes: a code request carries just the mobile number, while a send request carries
 * recipients, signature, template code and parameters as strings.
 */
namespace QuaviNia.XTime.Site.SMS.Public.Dtos
{
    public class SMSVerificationCodeRequestDto
    {
        public string Mobile { get; set; }
    }

    public class SMSSendRequestDto
    {
        public string PhoneNumbers { get; set; }
        public string SignName { get; set; }
        public string TemplateCode { get; set; }
        public string TemplateParam { get; set; }
    }
}
