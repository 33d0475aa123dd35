// Stand-in for Volo.Abp.Ddd.Application.Contracts: the DTO bases and paging this project uses.
using Volo.Abp.Application.Dtos;

namespace Volo.Abp.Application.Dtos
{
    public class EntityDto<TKey>
    {
        public TKey Id { get; set; }
    }

    public class PagedResultDto<T>
    {
        public long TotalCount { get; set; }

        public IReadOnlyList<T> Items { get; set; } = new List<T>();

        public PagedResultDto() { }

        public PagedResultDto(long totalCount, IReadOnlyList<T> items)
        {
            TotalCount = totalCount;
            Items = items;
        }
    }

    public interface IPagedResultRequest
    {
        int MaxResultCount { get; set; }
        int SkipCount { get; set; }
    }

    public class PagedAndSortedResultRequestDto : IPagedResultRequest
    {
        /// <summary>
        /// There is no Sorting property here, and no check against ABP's range and upper limit on
        /// MaxResultCount.
        /// </summary>
        public virtual int MaxResultCount { get; set; } = 10;
        public virtual int SkipCount { get; set; }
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
