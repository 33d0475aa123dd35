/*
 * Keeps the agreement repository handed in by the container and exposes no methods of its own.
 */
using QuaviNia.XTime.Site.Site;

namespace QuaviNia.XTime.Site.Application
{
    public class ApplicationClientAgreementsAppService : SiteAppService, IApplicationClientAgreementsAppService
    {
        private readonly IApplicationClientAgreementsRepository _repository;

        public ApplicationClientAgreementsAppService(IApplicationClientAgreementsRepository repository)
        {
            _repository = repository;
        }
    }
}
