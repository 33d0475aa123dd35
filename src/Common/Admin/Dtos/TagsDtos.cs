/*
 * Tag shape of Id and Name, reused unchanged for page rows and for create or update responses.
 */
namespace QuaviNia.XTime.Site.Common.Admin.Dtos;

public class TagsDto
{
    public Guid Id { get; set; }
    public string Name { get; set; }
}

public class TagsPageDto : TagsDto { }

public class TagsCreateResponseDto : TagsDto { }

public class TagsUpdateResponseDto : TagsDto { }
