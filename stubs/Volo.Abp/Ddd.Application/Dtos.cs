// Stand-in for Volo.Abp.Ddd.Application.Contracts: the DTO bases and paging this project uses.
using Volo.Abp.Application.Dtos;

namespace Volo.Abp.Application.Dtos
{
    public class EntityDto<TKey>
    {
        public TKey Id { get; set; }
    }

    public class ListResultDto<T>
    {
        public IReadOnlyList<T> Items { get; set; } = new List<T>();

        public ListResultDto() { }

        public ListResultDto(IReadOnlyList<T> items)
        {
            Items = items;
        }
    }

    public class PagedResultDto<T> : ListResultDto<T>
    {
        public long TotalCount { get; set; }

        public PagedResultDto() { }

        public PagedResultDto(long totalCount, IReadOnlyList<T> items) : base(items)
        {
            TotalCount = totalCount;
        }
    }

    public interface ILimitedResultRequest
    {
        int MaxResultCount { get; set; }
    }

    public interface IPagedResultRequest : ILimitedResultRequest
    {
        int SkipCount { get; set; }
    }

    public class PagedResultRequestDto : IPagedResultRequest
    {
        public virtual int MaxResultCount { get; set; } = 10;
        public virtual int SkipCount { get; set; }
    }

    public class PagedAndSortedResultRequestDto : PagedResultRequestDto
    {
        public virtual string Sorting { get; set; }
    }
}

namespace System.Linq
{
    public static class AbpPagedResultRequestExtensions
    {
        public static IQueryable<T> PageBy<T>(this IQueryable<T> query, IPagedResultRequest pagedResultRequest)
        {
            return query.PageBy(pagedResultRequest.SkipCount, pagedResultRequest.MaxResultCount);
        }
    }
}
