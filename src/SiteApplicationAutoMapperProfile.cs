/*
 * Declares every AutoMapper mapping for the application layer, covering users, sites, adverts,
 * common data and application clients. Most maps copy members whose names match. Two of them
 * convert JSON strings along the way: one into a list of code configs and one into a string
 * dictionary. The module registers this profile by scanning the assembly.
 */
using AutoMapper;
using QuaviNia.XTime.Site.User;
using QuaviNia.XTime.Site.User.App.Dtos;
using QuaviNia.XTime.Site.User.Dtos;

namespace QuaviNia.XTime.Site;

public class SiteApplicationAutoMapperProfile : Profile
{
    /// <summary>
    /// Runs once when AutoMapper builds its configuration; the order of the maps does not matter,
    /// because each map is keyed by its source and destination types.
    /// </summary>
    public SiteApplicationAutoMapperProfile()
    {
        // User
        CreateMap<UserLoginProviders, UserLoginProviderDto>();
        CreateMap<UserPointsAccounts, UserPointsAccountsDto>();
        CreateMap<UserRelationships, UserRelationshipsCreateResponseDto>();
        // Site
        CreateMap<Site.Channels, Site.App.Dtos.ChannelsDto>();
        // The Config of Channels is copied as-is into the string Config of both channel DTOs,
        // since the types already match.
        CreateMap<Site.Channels, Site.Public.Dtos.ChannelsDto>();
        CreateMap<Site.Brands, Site.Public.Dtos.BrandsDto>();
        CreateMap<Site.Brands, Site.Public.Dtos.BrandsPageDto>();
        // Entity members without a target, such as ChannelId, ParentId and the SEO fields, are
        // simply not copied.
        CreateMap<Site.Categories, Site.Public.Dtos.CategoriesPageDto>();
        // Advert
        CreateMap<Advert.AdvertSpaces, Advert.Admin.Dtos.AdvertSpacesPageDto>();
        // Common
        CreateMap<string, List<Common.Dtos.MysteryCodesConfigDto>>()
            .ConvertUsing(s => Helper.JsonHelper.Deserialize<List<Common.Dtos.MysteryCodesConfigDto>>(s));
        // The string-to-list converter declared just above applies whenever a mapped member goes
        // from a string to a List of MysteryCodesConfigDto.
        CreateMap<Common.MysteryCodes, Common.MysteryCodesCacheItem>();
        CreateMap<Common.MysteryCodesCacheItem, Common.App.Dtos.MysteryCodesDto>();
        CreateMap<Common.MysteryCodesCacheItem, Common.Public.Dtos.MysteryCodesDto>();
        CreateMap<Common.MysteryCodes, Common.Public.Dtos.MysteryCodesCreateResponseDto>();
        CreateMap<Common.ChannelTags, Common.Public.Dtos.ChannelTagsPageDto>();
        CreateMap<Common.LogisticsCompanies, Common.Public.Dtos.LogisticsCompaniesPageDto>();
        CreateMap<Common.Regions, Common.Public.Dtos.RegionsListResponseDto>();
        CreateMap<Common.PaymentChannels, Common.Admin.Dtos.PaymentChannelsListResponseDto>();
        // Config is parsed from a JSON string into a string-to-string dictionary, and the other
        // members are copied by name.
        CreateMap<Common.ThirdPartyAppConfigs, Common.App.Dtos.ThirdPartyAppConfigsDto>()
            .ForMember(x => x.Config, o => o.MapFrom(s => Helper.JsonHelper.Deserialize<Dictionary<string, string>>(s.Config)));
        // Application
        CreateMap<Application.ApplicationClients, Application.App.Dtos.ApplicationClientsDto>();
        CreateMap<Application.ApplicationClients, Application.Public.Dtos.ApplicationClientsDto>();
        CreateMap<Application.ApplicationClientAgreements, Application.Public.Dtos.ApplicationClientAgreementsDto>();
        CreateMap<Application.ApplicationClientVersions, Application.Public.Dtos.ApplicationClientVersionsDto>();
        CreateMap<Application.ApplicationClientVersions, Application.Public.Dtos.ApplicationClientVersionsDtoNext>();
        CreateMap<Application.Navigations, Application.Host.Dtos.NavigationsDto>();
        CreateMap<Application.Navigations, Application.Host.Dtos.NavigationsPageResponseDto>();
        CreateMap<Application.Navigations, Application.Host.Dtos.NavigationsCreateResponseDto>();
        CreateMap<Application.Navigations, Application.Host.Dtos.NavigationsUpdateResponseDto>();
        CreateMap<Application.Navigations, Application.Public.Dtos.NavigationsPageResponseDto>();
        CreateMap<Payments, Application.App.Dtos.PaymentDto>();
        CreateMap<Payments, Application.App.Dtos.PaymentsPageDto>();
        CreateMap<Payments, Application.Public.Dtos.PaymentDto>();
    }
}
