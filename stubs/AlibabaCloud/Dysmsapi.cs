// Stand-in for the AlibabaCloud SMS SDK (Dysmsapi20170525): "sends" by writing the message to standard output and keeping it in Client.SentMessages.
using System.Collections.Concurrent;
using AlibabaCloud.SDK.Dysmsapi20170525.Models;
using AlibabaCloud.TeaUtil.Models;

namespace AlibabaCloud.OpenApiClient.Models
{
    public class Config
    {
        public string AccessKeyId { get; set; }
        public string AccessKeySecret { get; set; }
        public string Endpoint { get; set; }
    }
}

namespace AlibabaCloud.TeaUtil.Models
{
    public class RuntimeOptions
    {
    }
}

namespace AlibabaCloud.SDK.Dysmsapi20170525.Models
{
    public class SendSmsRequest
    {
        public string PhoneNumbers { get; set; }
        public string SignName { get; set; }
        public string TemplateCode { get; set; }
        public string TemplateParam { get; set; }
    }

    public class SendSmsResponseBody
    {
        public string Code { get; set; }
    }

    public class SendSmsResponse
    {
        public SendSmsResponseBody Body { get; set; }
    }
}

namespace AlibabaCloud.SDK.Dysmsapi20170525
{
    public class Client
    {
        public static ConcurrentQueue<SendSmsRequest> SentMessages { get; } = new();

        public Client(AlibabaCloud.OpenApiClient.Models.Config config)
        {
        }

        public SendSmsResponse SendSmsWithOptions(SendSmsRequest request, RuntimeOptions runtime)
        {
            Console.WriteLine($"SMS to {request.PhoneNumbers} sign {request.SignName} template {request.TemplateCode} params {request.TemplateParam}");
            SentMessages.Enqueue(request);
            return new SendSmsResponse { Body = new SendSmsResponseBody { Code = "OK" } };
        }
    }
}
