/*
 * Sets up the public client service by storing the client repository that its GetAsync lookup
 * reads from.
 */
using System.Linq.Expressions;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Domain.Repositories;
using QuaviNia.XTime.Helper;
using QuaviNia.XTime.Site.Exceptions;

namespace QuaviNia.XTime.Site.Application;

public partial class ApplicationClientsPublicAppService : SiteAppService, IApplicationClientsPublicAppService
{
    private readonly IApplicationClientsRepository _applicationClientsRepository;

    public ApplicationClientsPublicAppService(
        IApplicationClientsRepository applicationClientsRepository
    )
    {
        _applicationClientsRepository = applicationClientsRepository;
    }
}
