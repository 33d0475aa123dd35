/*
 * Domain service that fills navigation entities without saving them. CreateAsync loads the client,
 * throwing DataNotExistsErrorException when it is absent, and fixes the client, application and
 * site ids. It then reuses UpdateAsync for every editable field, so creation and update set them
 * the same way. UpdateAsync takes an already loaded entity rather than an id, so its caller does
 * the lookup and the not-found handling. Sort is written through the entity's SetSort rather than
 * by direct assignment.
 */
using Volo.Abp.Domain.Services;
using QuaviNia.XTime.Enum;
using QuaviNia.XTime.Site.Exceptions;

namespace QuaviNia.XTime.Site.Application.Manager;

/// <summary>
/// 导航领域服务: 新导航的 ApplicationId 取自其终端
/// </summary>
public class NavigationsManager : DomainService
{
    private readonly IApplicationClientsRepository _applicationClientsRepository;

    public NavigationsManager(IApplicationClientsRepository applicationClientsRepository)
    {
        _applicationClientsRepository = applicationClientsRepository;
    }

    public virtual async Task<Navigations> CreateAsync(string title, string code, string ico, string url, string parameter, string permission,
        string pageFilePath, Guid applicationClientId, Guid? siteId, Guid? parentId, TargetType targetType, int pageType,
        bool isShow, bool isRecommend, bool cacheAble, string highlight, string redirect, string meta, string metaUrl, int sort)
    {
        var client = await _applicationClientsRepository.FindAsync(applicationClientId) ?? throw new DataNotExistsErrorException(nameof(applicationClientId));
        // ApplicationClientId comes from client.Id, which equals the requested id once found.
        // siteId is stored as given, not taken from the client, so it can differ from the client's
        // own SiteId.
        var model = new Navigations { ApplicationClientId = client.Id, ApplicationId = client.ApplicationId, SiteId = siteId };
        return await UpdateAsync(model, title, code, ico, url, parameter, permission, pageFilePath, parentId, targetType, pageType,
            isShow, isRecommend, cacheAble, highlight, redirect, meta, metaUrl, sort);
    }

    public virtual async Task<Navigations> UpdateAsync(Navigations model, string title, string code, string ico, string url, string parameter,
        string permission, string pageFilePath, Guid? parentId, TargetType targetType, int pageType,
        bool isShow, bool isRecommend, bool cacheAble, string highlight, string redirect, string meta, string metaUrl, int sort)
    {
        model.Title = title;
        model.Code = code;
        model.ICO = ico;
        model.Url = url;
        model.Parameter = parameter;
        model.Permission = permission;
        model.PageFilePath = pageFilePath;
        model.ParentId = parentId;
        model.TargetType = targetType;
        model.PageType = pageType;
        model.IsShow = isShow;
        model.IsRecommend = isRecommend;
        model.CacheAble = cacheAble;
        model.Highlight = highlight;
        model.Redirect = redirect;
        model.Meta = meta;
        model.MetaUrl = metaUrl;
        model.SetSort(sort);
        return model;
    }

    /// <summary>
    /// Changes only ParentId and returns the same instance; Sort and the other fields stay as they
    /// were.
    /// </summary>
    public virtual async Task<Navigations> UpdateParentIdAsync(Navigations model, Guid? parentId)
    {
        model.ParentId = parentId;
        return model;
    }
}
