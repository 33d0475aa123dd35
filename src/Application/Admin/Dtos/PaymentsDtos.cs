/*
 * Admin payment DTOs: a payment record with client, pay status and creation time, and a paged
 * request scoped to one application client.
 */
using QuaviNia.XTime.Site.Application.App.EnumPayments;

namespace QuaviNia.XTime.Site.Application.Admin.Dtos;

public class PaymentDto
{
    public Guid Id { get; set; }
    public Guid ClientId { get; set; }
    public PayStatus Status { get; set; }
    public DateTime CreationTime { get; set; }
}

public class PaymentsPageDto : PaymentDto { }

public class PaymentsPageRequestDto : PagedRequestDto
{
    public Guid ApplicationClientId { get; set; }
}
