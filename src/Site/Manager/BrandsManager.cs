/*
 * Builds and edits Brands in memory without saving them; creation makes a new brand and then runs
 * the same field assignment as an update.
 */
using Volo.Abp.Domain.Services;

namespace QuaviNia.XTime.Site.Site.Manager
{
    public class BrandsManager : DomainService
    {
        public virtual Task<Brands> CreateAsync(Guid channelId, string name, string abbreviation, string ico, string code,
            string initial, string synopsis, Status status, int sort)
        {
            // Only ChannelId is set before delegating, so it stays fixed afterwards; the new
            // brand's Id is not assigned here.
            return UpdateAsync(new Brands { ChannelId = channelId }, name, abbreviation, ico, code, initial, synopsis, status, sort);
        }

        public virtual Task<Brands> UpdateAsync(Brands model, string name, string abbreviation, string ico, string code,
            string initial, string synopsis, Status status, int sort)
        {
            model.Name = name;
            model.Abbreviation = abbreviation;
            model.ICO = ico;
            model.Code = code;
            model.Initial = initial;
            model.Synopsis = synopsis;
            model.Status = status;
            model.Sort = sort;
            // The same instance comes back inside an already completed task.
            return Task.FromResult(model);
        }
    }
}
