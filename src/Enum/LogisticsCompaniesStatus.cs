/*
 * On/off state of a logistics company: Disable is 0, Enable is 1.
 */
namespace QuaviNia.XTime.Site.Enum;

public enum LogisticsCompaniesStatus
{
    Disable,
    Enable
}
