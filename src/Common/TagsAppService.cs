/*
 * Holds the tag repository through its constructor and defines no operations.
 */
namespace QuaviNia.XTime.Site.Common;

public class TagsAppService: SiteAppService, ITagsAppService
{
    private readonly ITagsRepository _repository;
    public TagsAppService(ITagsRepository repository)
    {
        _repository = repository;
    }
}
