/*
 * Non-admin advert spaces application service: it has no Authorize attribute, receives the advert
 * spaces repository by injection into _repository, and declares no methods of its own.
 */
using QuaviNia.XTime.Site.Exceptions;
using QuaviNia.XTime.Site.Advert.Manager;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Domain.Repositories;
using Microsoft.AspNetCore.Authorization;
using QuaviNia.XTime.Caching.Extension;

namespace QuaviNia.XTime.Site.Advert
{
    public class AdvertSpacesAppService : SiteAppService, IAdvertSpacesAppService
    {
        private readonly IAdvertSpacesRepository _repository;

        public AdvertSpacesAppService(IAdvertSpacesRepository repository)
        {
            _repository = repository;
        }
    }
}
