/*
 * Domain service that builds or edits application clients without saving them. CreateAsync first
 * loads the owning application, throwing DataNotExistsErrorException if it is missing, and copies
 * its SiteId. UpdateAsync loads the client by id and fails the same way when it is absent. Both
 * paths then share Set for the editable fields, so ApplicationId, Code and SiteId keep their
 * creation values. Config already arrives as a string, so any conversion from
 * ApplicationClientConfigDto happens before these calls.
 */
using Volo.Abp.Domain.Services;
using QuaviNia.XTime.Site.Site;
using QuaviNia.XTime.Site.Exceptions;

namespace QuaviNia.XTime.Site.Application.Manager;

/// <summary>
/// 应用终端领域服务: 新终端属于其应用的站点
/// </summary>
public class ApplicationClientsManager : DomainService
{
    private readonly IApplicationsRepository _applicationsRepository;
    private readonly IApplicationClientsRepository _applicationClientsRepository;

    public ApplicationClientsManager(IApplicationsRepository applicationsRepository, IApplicationClientsRepository applicationClientsRepository)
    {
        _applicationsRepository = applicationsRepository;
        _applicationClientsRepository = applicationClientsRepository;
    }

    public virtual async Task<ApplicationClients> CreateAsync(Guid applicationId, string name, string code, string synopsis, string logo, string config,
        Status status, string seoTitle, string seoKeyword, string seoDescription, int sort)
    {
        var application = await _applicationsRepository.FindAsync(applicationId) ?? throw new DataNotExistsErrorException(nameof(applicationId));
        // TenantId is not set here. Because SiteId is copied, an application on site S always
        // yields a client on site S.
        var model = new ApplicationClients { SiteId = application.SiteId, ApplicationId = applicationId, Code = code };
        return Set(model, name, synopsis, logo, config, status, seoTitle, seoKeyword, seoDescription, sort);
    }

    public virtual async Task<ApplicationClients> UpdateAsync(Guid id, string name, string synopsis, string logo, string config,
        Status status, string seoTitle, string seoKeyword, string seoDescription, int sort)
    {
        var model = await _applicationClientsRepository.FindAsync(id) ?? throw new DataNotExistsErrorException(nameof(id));
        return Set(model, name, synopsis, logo, config, status, seoTitle, seoKeyword, seoDescription, sort);
    }

    /// <summary>
    /// Static, it changes only the given model and returns that same instance.
    /// </summary>
    private static ApplicationClients Set(ApplicationClients model, string name, string synopsis, string logo, string config,
        Status status, string seoTitle, string seoKeyword, string seoDescription, int sort)
    {
        model.Name = name;
        model.Synopsis = synopsis;
        model.Logo = logo;
        model.Config = config;
        model.Status = status;
        model.SEOTitle = seoTitle;
        model.SEOKeyword = seoKeyword;
        model.SEODescription = seoDescription;
        model.Sort = sort;
        return model;
    }
}
