/*
 * Maps the site's domain entities, and the framework's audit log entity, onto the admin-side DTOs
 * that are returned for detail, page-list, create and update responses. All maps run one way, from
 * entity to DTO, so this profile can only build DTOs from entities, never entities from DTOs. The
 * profile holds no state. Its maps only take effect once it is added to an AutoMapper
 * configuration, and that configuration then resolves each `Map<TDestination>(source)` call by
 * looking up the matching source and destination pair.
 */
using AutoMapper;
using QuaviNia.XTime.Site.Advert;
using QuaviNia.XTime.Site.Application;
using QuaviNia.XTime.Site.Common;
using QuaviNia.XTime.Site.Advert.Admin.Dtos;
using QuaviNia.XTime.Site.Application.Admin.Dtos;
using QuaviNia.XTime.Site.File.Admin.Dtos;
using QuaviNia.XTime.Site.Site.Admin.Dtos;
using QuaviNia.XTime.Site.Common.Admin.Dtos;
using Volo.Abp.AuditLogging;
using QuaviNia.XTime.Site.Application.Admin.Params;
using QuaviNia.XTime.Site.Common.Dtos;
using QuaviNia.XTime.Site.Payment;
using QuaviNia.XTime.Site.Payment.Admin.Dtos;
using QuaviNia.XTime.Site.Site;
using QuaviNia.XTime.Site.Site.Dtos;

namespace QuaviNia.XTime.Site;

/// <summary>
/// Deriving from `Profile` lets AutoMapper find these maps when the profile is added to a
/// configuration. It does not need to be registered one map at a time.
/// </summary>
public class SiteAdminApplicationAutoMapperProfile : Profile
{
    /// <summary>
    /// Runs once for each configuration that includes this profile, and every map is declared here.
    /// `MemberList.Destination` asks configuration validation to check that every member of the DTO
    /// gets a value. A bare `CreateMap` already uses this list by default, so the calls with and
    /// without the argument validate the same way.
    /// </summary>
    public SiteAdminApplicationAutoMapperProfile()
    {
        /*实体类转dto集合*/
        //广告
        CreateMap<Adverts, AdvertsDto>(MemberList.Destination);
        CreateMap<Adverts, AdvertsCreateResponseDto>(MemberList.Destination);
        CreateMap<Adverts, AdvertsUpdateResponseDto>(MemberList.Destination);
        CreateMap<Adverts, AdvertsPageDto>(MemberList.Destination);
        //广告位
        CreateMap<AdvertSpaces, AdvertSpacesDto>();
        // A response DTO that has a member with no matching source member fails
        // `AssertConfigurationIsValid`. That member then needs a `ForMember` rule.
        CreateMap<AdvertSpaces, AdvertSpacesCreateResponseDto>(MemberList.Destination);
        CreateMap<AdvertSpaces, AdvertSpacesUpdateResponseDto>(MemberList.Destination);

        // The qualified name picks the `SitesDto` from the `Site.Admin.Dtos` namespace.
        // `Site.Dtos` is also imported.
        CreateMap<Sites, Site.Admin.Dtos.SitesDto>();
        CreateMap<Sites, SitesPageDto>();
        CreateMap<Sites, SitesCreateResponseDto>();
        CreateMap<Sites, SitesUpdateResponseDto>();
        
        // `AuditLog` is the ABP audit logging entity. Each member of `AuditLogPageResponse` must
        // match one of its members by name or by flattening.
        CreateMap<AuditLog, AuditLogPageResponse>(MemberList.Destination);
        
        //应用终端
        CreateMap<ApplicationClients, ApplicationClientsDto>(MemberList.Destination)
            .ForMember(x => x.Config, config => config.Ignore());
        // `Ignore()` leaves `Config` on the DTO at its default value after mapping, and it takes
        // `Config` out of validation. Any value it needs has to be set after `Map` returns.
        CreateMap<ApplicationClients, ApplicationClientsCreateResponseDto>(MemberList.Destination)
            .ForMember(x => x.Config, config => config.Ignore());
        CreateMap<ApplicationClients, ApplicationClientsUpdateResponseDto>(MemberList.Destination)
            .ForMember(x => x.Config, config => config.Ignore());
        CreateMap<ApplicationClients, ApplicationClientsPageResponseDto>(MemberList.Destination);
        
        //应用程序
        CreateMap<Applications, ApplicationsDto>(MemberList.Destination);
        CreateMap<Applications, ApplicationsCreateResponseDto>(MemberList.Destination);
        CreateMap<Applications, ApplicationsUpdateResponseDto>(MemberList.Destination);
        CreateMap<Applications, ApplicationsPageResponseDto>(MemberList.Destination);
        
        CreateMap<Payments, PaymentsPageDto>(MemberList.Destination);
        CreateMap<Payments, PaymentDto>(MemberList.Destination);
        
        CreateMap<ApplicationClientVersions, ApplicationClientVersionsDto>(MemberList.Destination);
        CreateMap<ApplicationClientVersions, ApplicationClientVersionsCreateResponseDto>(MemberList.Destination);
        CreateMap<ApplicationClientVersions, ApplicationClientVersionsUpdateResponseDto>(MemberList.Destination);
        CreateMap<ApplicationClientVersions, ApplicationClientVersionsPageResponseDto>(MemberList.Destination);
        
        CreateMap<Tags, TagsDto>();
        CreateMap<Tags, TagsPageDto>(MemberList.Destination);
        CreateMap<Tags, TagsCreateResponseDto>(MemberList.Destination);
        CreateMap<Tags, TagsUpdateResponseDto>(MemberList.Destination);
        
        CreateMap<Navigations, Application.Admin.Dtos.NavigationsDto>(MemberList.Destination);
        CreateMap<Navigations, NavigationsUpdateResponseDto>(MemberList.Destination);
        CreateMap<Navigations, NavigationsCreateResponseDto>(MemberList.Destination);
        // Together with the next map, this lets a `NavigationsPageResponseDto` be built either
        // from a `Navigations` entity directly or from a `NavigationsListCacheItem` made from one.
        // The members of both DTOs are matched by name.
        CreateMap<NavigationsListCacheItem, NavigationsPageResponseDto>(MemberList.Destination);
        CreateMap<Navigations, NavigationsListCacheItem>(MemberList.Destination);
        CreateMap<Navigations, NavigationsPageResponseDto>(MemberList.Destination);

        CreateMap<Channels, ChannelsUpdateResponseDto>(MemberList.Destination)
            .ForMember(x => x.Config, config => config.Ignore());
        CreateMap<Channels, ChannelsCreateResponseDto>(MemberList.Destination)
            .ForMember(x => x.Config, config => config.Ignore());
        CreateMap<Channels, ChannelsPageDto>(MemberList.Destination);
        CreateMap<Channels, ChannelsDto>(MemberList.Destination)
            .ForMember(x => x.Config, config => config.Ignore());
        
        CreateMap<Categories, CategoriesDto>(MemberList.Destination);
        CreateMap<Categories, CategoriesPageDto>(MemberList.Destination);
        CreateMap<Categories, CategoriesCreateResponseDto>(MemberList.Destination);
        CreateMap<Categories, CategoriesUpdateResponseDto>(MemberList.Destination);

        // In both maps from `File.FileServers`, the entity is reached through its
        // namespace-qualified name. The DTO types come from the imported `File.Admin.Dtos`
        // namespace.
        CreateMap<File.FileServers, FileServersDto>(MemberList.Destination);
        CreateMap<File.FileServers, FileServersDto>(MemberList.Destination);
        CreateMap<File.FileServers, FileServersCreateResponseDto>(MemberList.Destination);
        CreateMap<File.FileServers, FileServersUpdateResponseDto>(MemberList.Destination);
        CreateMap<File.FileServers, FileServersPageDto>(MemberList.Destination);
        
        CreateMap<Regions, RegionsListResponseDto>(MemberList.Destination);
        
        CreateMap<Brands, BrandsPageDto>(MemberList.Destination);
        CreateMap<Brands, BrandsCreateResponseDto>(MemberList.Destination);
        CreateMap<Brands, BrandsUpdateResponseDto>(MemberList.Destination);
        CreateMap<Brands, BrandsDto>(MemberList.Destination);
        
        CreateMap<LogisticsCompanies, LogisticsCompaniesDto>(MemberList.Destination);
        CreateMap<LogisticsCompanies, LogisticsCompaniesPageDto>(MemberList.Destination);
        CreateMap<LogisticsCompanies, LogisticsCompaniesCreateResponseDto>(MemberList.Destination);
        CreateMap<LogisticsCompanies, LogisticsCompaniesUpdateResponseDto>(MemberList.Destination);
        
        // Only the create-response map ignores `Config`. `MysteryCodesDto` keeps the plain by-name
        // rules, so it is validated on every member.
        CreateMap<MysteryCodes, MysteryCodesCreateResponseDto>(MemberList.Destination)
            .ForMember(x => x.Config, config => config.Ignore());
        CreateMap<MysteryCodes, MysteryCodesDto>(MemberList.Destination);
        
        // As with channels and clients, `Config` is ignored on the detail and create DTOs. The
        // page DTO on the next line uses the default member list with no `ForMember` rule.
        CreateMap<ThirdPartyAppConfigs, ThirdPartyAppConfigsDto>(MemberList.Destination)
            .ForMember(x => x.Config, config => config.Ignore());
        CreateMap<ThirdPartyAppConfigs, ThirdPartyAppConfigsPageResponseDto>();
        CreateMap<ThirdPartyAppConfigs, ThirdPartyAppConfigsCreateResponseDto>(MemberList.Destination)
            .ForMember(x => x.Config, config => config.Ignore());
        
        
        // Refund orders have detail, create and page maps but no update-response map. Asking for
        // `RefundOrders` to any other DTO throws a missing-map error at call time.
        CreateMap<RefundOrders, RefundOrdersDto>(MemberList.Destination);
        CreateMap<RefundOrders, RefundOrdersCreateResponseDto>(MemberList.Destination);
        CreateMap<RefundOrders, RefundOrdersPageResponseDto>(MemberList.Destination);
    }
}
