namespace QuaviNia.XTime.Site.Application;

/// <summary>
/// 导航列表缓存项
/// </summary>
public class NavigationsListCacheItem : Host.Dtos.NavigationsDto { }
