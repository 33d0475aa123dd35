/*
 * Builds and edits Channels in memory without saving them; creation sets SiteId and ModuleCode,
 * which stay fixed, then reuses the update assignment for everything else.
 */
using Volo.Abp.Domain.Services;

namespace QuaviNia.XTime.Site.Site.Manager
{
    public class ChannelsManager : DomainService
    {
        public virtual Task<Channels> CreateAsync(Guid siteId, string code, string title, string subTitle, string synopsis,
            string ico, string thumb, string moduleCode, string config, int sort)
        {
            return UpdateAsync(new Channels { SiteId = siteId, ModuleCode = moduleCode }, code, title, subTitle, synopsis, ico, thumb, config, sort);
        }

        public virtual Task<Channels> UpdateAsync(Channels model, string code, string title, string subTitle, string synopsis,
            string ico, string thumb, string config, int sort)
        {
            model.Code = code;
            model.Title = title;
            // Title is written to both Title and ChannelName, so the two match after either create
            // or update.
            model.ChannelName = title;
            model.SubTitle = subTitle;
            model.Synopsis = synopsis;
            model.ICO = ico;
            model.Thumb = thumb;
            // Config arrives as a string and is stored unchanged.
            model.Config = config;
            model.Sort = sort;
            return Task.FromResult(model);
        }
    }
}
