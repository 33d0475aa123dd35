/*
 * App-facing payment DTOs that inherit the admin shapes and add no fields.
 */
namespace QuaviNia.XTime.Site.Application.App.Dtos;

public class PaymentDto : Admin.Dtos.PaymentDto { }

public class PaymentsPageDto : Admin.Dtos.PaymentDto { }

public class PaymentsPageRequestDto : Admin.Dtos.PaymentsPageRequestDto { }
