/*
 * CreateAsync only constructs an entity and touches no repository. UpdateAsync loads by id, throws
 * DataNotExistsErrorException when the entity is absent, and overwrites name, code, synopsis,
 * status and sort, leaving SiteId and Type as created.
 */
using Volo.Abp.Domain.Services;
using QuaviNia.XTime.Site.Site;
using QuaviNia.XTime.Site.Exceptions;

namespace QuaviNia.XTime.Site.Application.Manager;

/// <summary>
/// 应用领域服务: 生成或修改实体, 由调用方保存
/// </summary>
public class ApplicationsManager : DomainService
{
    private readonly IApplicationsRepository _applicationsRepository;

    public ApplicationsManager(IApplicationsRepository applicationsRepository)
    {
        _applicationsRepository = applicationsRepository;
    }

    public virtual async Task<Applications> CreateAsync(Guid? siteId, string name, string code, string synopsis, Status status, int type, int sort)
    {
        return new Applications { SiteId = siteId, Name = name, Code = code, Synopsis = synopsis, Status = status, Type = type, Sort = sort };
    }

    public virtual async Task<Applications> UpdateAsync(Guid id, string name, string code, string synopsis, Status status, int sort)
    {
        var model = await _applicationsRepository.FindAsync(id) ?? throw new DataNotExistsErrorException(nameof(id));
        model.Name = name;
        model.Code = code;
        model.Synopsis = synopsis;
        model.Status = status;
        model.Sort = sort;
        return model;
    }
}
