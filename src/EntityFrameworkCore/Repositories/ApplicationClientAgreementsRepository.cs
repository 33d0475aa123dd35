/*
 * EF Core repository binding ApplicationClientAgreements to SiteDbContext with a Guid key,
 * exposing only the generic inherited operations.
 */
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using QuaviNia.XTime.Site.Application;

namespace QuaviNia.XTime.Site.EntityFrameworkCore;
public class ApplicationClientAgreementsRepository : EfCoreRepository<SiteDbContext, ApplicationClientAgreements, Guid>, IApplicationClientAgreementsRepository
{
    public ApplicationClientAgreementsRepository(IServiceProvider sp) : base(sp) { }
}
