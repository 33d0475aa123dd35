namespace QuaviNia.XTime.Site.Application.Admin.Params;

/// <summary>
/// 审计日志分页项
/// </summary>
public class AuditLogPageResponse { }
