/*
 * Holds the region repository, received through its constructor, and defines no operations of its
 * own.
 */
using System.Linq.Expressions;
using Volo.Abp.Application.Dtos;

namespace QuaviNia.XTime.Site.Common;

public class RegionsAppService: SiteAppService, IRegionsAppService
{
    private readonly IRegionsRepository _repository;
    public RegionsAppService(IRegionsRepository repository)
    {
        _repository = repository;
    }
}
