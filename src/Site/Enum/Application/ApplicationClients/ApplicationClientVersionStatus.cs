/*
 * Client version states; Using is zero, so it is the default.
 */
namespace QuaviNia.XTime.Site.Site.Enum.Application.ApplicationClients;

/// <summary>
/// 终端版本状态
/// </summary>
public enum ApplicationClientVersionStatus
{
    Using,
    Release
}
