/*
 * Public payment DTO that reuses the admin payment shape unchanged.
 */
namespace QuaviNia.XTime.Site.Application.Public.Dtos;

public class PaymentDto : Admin.Dtos.PaymentDto { }
