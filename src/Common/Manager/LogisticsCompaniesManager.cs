/*
 * Creates and edits logistics company entities. Both paths go through the static Set, which
 * overwrites all seven editable fields with whatever is passed, nulls included, so callers must
 * supply every field, even the unchanged ones. Create works on a fresh entity and persists
 * nothing.
 */
using QuaviNia.XTime.Site.Enum;
using Volo.Abp.Domain.Services;

namespace QuaviNia.XTime.Site.Common.Manager;

public class LogisticsCompaniesManager : DomainService
{
    private readonly ILogisticsCompaniesRepository _logisticsCompaniesRepository;

    public LogisticsCompaniesManager(ILogisticsCompaniesRepository logisticsCompaniesRepository)
    {
        _logisticsCompaniesRepository = logisticsCompaniesRepository;
    }

    public Task<LogisticsCompanies> CreateAsync(string name, string code, string ico, string logo, string synopsis, int sort, LogisticsCompaniesStatus status)
    {
        return Task.FromResult(Set(new LogisticsCompanies(), name, code, ico, logo, synopsis, sort, status));
    }

    /// <summary>
    /// Loads the entity by Id first, and ABP's GetAsync throws EntityNotFoundException when no row
    /// matches, so an unknown Id never reaches Set. No repository update call is made here.
    /// </summary>
    public async Task<LogisticsCompanies> UpdateAsync(Guid id, string name, string code, string ico, string logo, string synopsis, int sort, LogisticsCompaniesStatus status)
    {
        var model = await _logisticsCompaniesRepository.GetAsync(id);
        return Set(model, name, code, ico, logo, synopsis, sort, status);
    }

    private static LogisticsCompanies Set(LogisticsCompanies model, string name, string code, string ico, string logo, string synopsis, int sort, LogisticsCompaniesStatus status)
    {
        model.Name = name;
        model.Code = code;
        model.ICO = ico;
        model.Logo = logo;
        model.Synopsis = synopsis;
        model.Sort = sort;
        model.Status = status;
        return model;
    }
}
