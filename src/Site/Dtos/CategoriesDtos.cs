/*
 * Category DTOs whose only member is the Guid Id inherited from EntityDto.
 */
using Volo.Abp.Application.Dtos;

namespace QuaviNia.XTime.Site.Site.Dtos
{
    public class CategoriesDto : EntityDto<Guid> { }

    public class CategoriesPageDto : CategoriesDto { }

    public class CategoriesCreateResponseDto : CategoriesDto { }

    public class CategoriesUpdateResponseDto : CategoriesDto { }
}
