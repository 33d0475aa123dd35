namespace QuaviNia.XTime.Enum;

/// <summary>
/// 响应状态
/// </summary>
public enum ResponseStatus
{
    SUCCESS,
    FAIL,
    APPLICATIONCLIENT_APPID_NOTHAVE,
    WECHATPAY_PARAMETER_ERRROR
}
