/*
 * Generic envelope pairing a status, a message and a typed payload; Status defaults to FAIL.
 */
using QuaviNia.XTime.Enum;

namespace QuaviNia.XTime.Site;

/// <summary>
/// 响应数据
/// </summary>
public class ResponseData<T>
{
    public ResponseStatus Status { get; set; } = ResponseStatus.FAIL;

    public string Message { get; set; }

    public T Data { get; set; }
}
