/*
 * Holds an injected navigation repository for a non-admin navigation service that defines no
 * further members of its own.
 */
using QuaviNia.XTime.Site.Site;

namespace QuaviNia.XTime.Site.Application
{
    public class NavigationsAppService : SiteAppService, INavigationsAppService
    {
        private readonly INavigationsRepository _navigationsRepository;
        public NavigationsAppService(INavigationsRepository navigationsRepository)
        {
            _navigationsRepository = navigationsRepository;
        }
    }
}
