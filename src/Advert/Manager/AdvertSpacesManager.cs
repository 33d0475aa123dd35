/*
 * Domain service that builds and edits advert spaces and saves them itself through the repository.
 * Creation resolves an optional client id to its application so that the space stores that
 * application's name; a missing client or application leaves the name null instead of failing.
 * Update loads the space by id, throws DataNotExistsErrorException when it is absent, and changes
 * only title, status, size and sort. Client, code, type and application name keep the values set
 * at creation.
 */
using QuaviNia.XTime.Site.Application;
using QuaviNia.XTime.Site.Exceptions;
using Volo.Abp.Domain.Services;

namespace QuaviNia.XTime.Site.Advert.Manager
{
    public class AdvertSpacesManager : DomainService
    {
        private readonly IAdvertSpacesRepository _advertSpacesRepository;
        private readonly IApplicationClientsRepository _applicationClientsRepository;
        private readonly IApplicationsRepository _applicationsRepository;

        public AdvertSpacesManager(IAdvertSpacesRepository advertSpacesRepository, IApplicationClientsRepository applicationClientsRepository, IApplicationsRepository applicationsRepository)
        {
            _advertSpacesRepository = advertSpacesRepository;
            _applicationClientsRepository = applicationClientsRepository;
            _applicationsRepository = applicationsRepository;
        }

        public async Task<AdvertSpaces> CreateAsync(Guid? applicationClientId, string title, string code, int height, int width, int advertSpaceType, int status, int sort)
        {
            // 推荐位属于终端所在的应用
            var client = applicationClientId.HasValue ? await _applicationClientsRepository.FirstOrDefaultAsync(x => x.Id == applicationClientId) : null;
            // The two lookups run in sequence. For example, client C with ApplicationId A yields
            // A's Name, while an unknown C gives a null client and the second query is skipped.
            var application = client == null ? null : await _applicationsRepository.FirstOrDefaultAsync(x => x.Id == client.ApplicationId);
            var model = new AdvertSpaces
            {
                ApplicationClientId = applicationClientId,
                ApplicationName = application?.Name,
                Title = title,
                Code = code,
                Height = height,
                Width = width,
                AdvertSpaceType = advertSpaceType,
                Status = status,
                Sort = sort
            };
            // This manager persists at once and returns the inserted entity, whereas
            // ApplicationsManager leaves saving to its caller.
            return await _advertSpacesRepository.InsertAsync(model);
        }

        public async Task<AdvertSpaces> UpdateAsync(Guid id, string title, int status, int height, int width, int sort)
        {
            var model = await _advertSpacesRepository.FirstOrDefaultAsync(x => x.Id == id) ?? throw new DataNotExistsErrorException(nameof(id));
            model.Title = title;
            model.Status = status;
            model.Height = height;
            model.Width = width;
            model.Sort = sort;
            return await _advertSpacesRepository.UpdateAsync(model);
        }
    }
}
