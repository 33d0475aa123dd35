/*
 * Holds the dependencies of the admin application-client service. The constructor stores
 * repositories and managers in readonly fields that the interface methods read.
 */
using Microsoft.AspNetCore.Authorization;
using QuaviNia.XTime.Site.Site;

namespace QuaviNia.XTime.Site.Application;

/// <summary>
/// 接口: ApplicationClients后台服务
/// - 提供对接口ApplicationClients的一些基础服务封装。
/// </summary>
public partial class ApplicationClientsAdminAppService : SiteAppService, IApplicationClientsAdminAppService
{
    private readonly ISitesRepository _sitesRepository;
    private readonly IApplicationsRepository _applicationsRepository;
    private readonly Manager.ApplicationsManager _applicationsManager;
    /// <summary>
    /// Serves lookup by id, insert, update and the queryable used for paging.
    /// </summary>
    private readonly IApplicationClientsRepository _applicationClientsRepository;
    /// <summary>
    /// Builds new entities and applies changed fields before the repository saves them.
    /// </summary>
    private readonly Manager.ApplicationClientsManager _applicationClientsManager;

    public ApplicationClientsAdminAppService(
        ISitesRepository sitesRepository,
        Manager.ApplicationsManager sitesManager,
        IApplicationsRepository applicationsRepository,
        Manager.ApplicationsManager applicationsManager,
        IApplicationClientsRepository applicationClientsRepository,
        Manager.ApplicationClientsManager applicationClientsManager
    )
    {
        _sitesRepository = sitesRepository;
        _applicationsRepository = applicationsRepository;
        _applicationsManager = applicationsManager;
        _applicationClientsRepository = applicationClientsRepository;
        _applicationClientsManager = applicationClientsManager;
    }
}
