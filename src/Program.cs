/*
 * Starts the back end and turns every application service interface in the module's assembly into
 * HTTP endpoints through reflection. At start it builds a name-to-interface map and lists each
 * implementation's methods. It then maps GET routes for methods that carry both HttpGet and Route,
 * plus one POST route that picks an overload from the JSON body. Every call goes through
 * ServeAsync: permission check, argument binding and validation, invocation, one save, then
 * output. Seeding runs before any route and ensures the schema, the admin role and user, and admin
 * grants for every Authorize policy.
 */
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using QuaviNia.XTime.Site;
using QuaviNia.XTime.Site.EntityFrameworkCore;
using QuaviNia.XTime.Site.Grant;
using Volo.Abp;
using Volo.Abp.Application.Services;
using Volo.Abp.Data;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Identity;
using Volo.Abp.PermissionManagement;
using Volo.Abp.Users;
using IdentityRole = Volo.Abp.Identity.IdentityRole;
using IdentityUser = Volo.Abp.Identity.IdentityUser;

// The part of ABP's web host that this back end needs: the module, SQLite, the admin seed, a cookie sign-in
// through the grant service and POST /api/{Service}/{Method} for every application service.
var builder = WebApplication.CreateBuilder(args);
builder.Services.AddDbContext<SiteDbContext>(options => options.UseSqlite(builder.Configuration.GetConnectionString("Default")));
// Points DbContext at the request's SiteDbContext, so the permission query and the final save in
// ServeAsync use that instance.
builder.Services.AddScoped<DbContext>(provider => provider.GetRequiredService<SiteDbContext>());
// The cookie scheme is the default, so a cookie set at sign-in fills http.User on later requests.
builder.Services.AddAuthentication(IdentityConstants.ApplicationScheme).AddCookie(IdentityConstants.ApplicationScheme);
builder.Services.AddControllers();
await builder.Services.AddApplicationAsync<SiteApplicationModule>();

var app = builder.Build();
// ABP modules must be initialised against the built provider before seeding or any request
// resolves their services.
await app.Services.GetRequiredService<IAbpApplicationWithExternalServiceProvider>().InitializeAsync(app.Services);
await SeedAsync(app.Services, app.Configuration);
app.UseAuthentication();

var assembly = typeof(SiteApplicationModule).Assembly;
// The grant service's methods are the token server's in-process calls: it is served only through the sign-in routes below.
var services = assembly.GetTypes()
    .Where(type => type.IsInterface && typeof(IApplicationService).IsAssignableFrom(type) && type != typeof(IGrantPublicAppService))
    .ToDictionary(type => Regex.Replace(type.Name.Substring(1), "AppService$", ""), type => type, StringComparer.OrdinalIgnoreCase);
// The App side (XxxAppService) is also served as XxxApp, the name the front ends use beside XxxAdmin and XxxPublic.
foreach (var appService in services.Where(s => s.Value.Name.EndsWith("AppService") && !Regex.IsMatch(s.Key, "(Admin|Public|Host)$")).ToList())
{
    // The ToList copy above lets this loop add to the dictionary it reads. TryAdd never replaces
    // an existing key.
    services.TryAdd(appService.Key + "App", appService.Value);
}
var jsonSettings = new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver(), ReferenceLoopHandling = ReferenceLoopHandling.Ignore };

// Each service's served methods, found once at start.
var served = services.Values.Distinct().ToDictionary(service => service, service => ServedMethods(service).ToList());

foreach (var (service, methods) in served)
{
    foreach (var method in methods.Where(m => m.GetCustomAttribute<HttpGetAttribute>() != null && m.GetCustomAttribute<RouteAttribute>() != null))
    {
        app.MapGet(method.GetCustomAttribute<RouteAttribute>()!.Template, async (HttpContext http) =>
        {
            // Every parameter receives the whole query string as one object, so a single-DTO
            // method binds its members from the query keys. Repeated keys are joined with commas,
            // and ToObject converts the string values.
            var query = new JObject(http.Request.Query.Select(pair => new JProperty(pair.Key, pair.Value.ToString())));
            await (await ServeAsync(http, service, method, new JObject(method.GetParameters().Select(p => new JProperty(p.Name!, query))))).ExecuteAsync(http);
        });
    }
}

// Service and method names ignore case, and a method also matches with an Async suffix. An unknown
// service or method answers 404 before anything runs.
app.MapPost("/api/{service}/{method}", async (HttpContext http, string service, string method) =>
{
    var body = await ReadBodyAsync(http);
    if (body == null)
    {
        return NotAnObject();
    }
    if (!services.TryGetValue(service, out var serviceType))
    {
        return Error(404, "NotFound", $"No service {service}");
    }
    var candidates = served[serviceType]
        .Where(m => string.Equals(m.Name, method, StringComparison.OrdinalIgnoreCase) || string.Equals(m.Name, method + "Async", StringComparison.OrdinalIgnoreCase))
        .ToList();
    if (candidates.Count == 0)
    {
        return Error(404, "NotFound", $"No method {service}/{method}");
    }
    return await ServeAsync(http, serviceType, candidates.OrderByDescending(m => Score(m, body)).ThenBy(m => Unsent(m, body)).First(), body);
});

// Sign-in stand-in: the grant service finds the user, CreateUserPrincipal makes the principal, a cookie holds it.
foreach (var (route, name) in new[] { ("login", nameof(GrantPublicAppService.LoginByPhonePassword)), ("login-sms", nameof(GrantPublicAppService.GetUserForSMS)) })
{
    // Each name must stay unique on GrantPublicAppService, because GetMethod by name alone fails
    // on overloads.
    var signIn = typeof(GrantPublicAppService).GetMethod(name)!;
    app.MapPost($"/api/account/{route}", async (HttpContext http) => await ReadBodyAsync(http) is { } body
        ? await ServeAsync(http, typeof(IGrantPublicAppService), signIn, body, SignInAsync) : NotAnObject());
}

app.Run();

// Uses the first concrete class in the interface's assembly that implements it, and First throws
// at start if there is none. Property accessors, members declared outside that assembly and
// methods marked RemoteService(false) are left out.
static IEnumerable<MethodInfo> ServedMethods(Type serviceType)
{
    var implementation = serviceType.Assembly.GetTypes().First(type => type.IsClass && !type.IsAbstract && serviceType.IsAssignableFrom(type));
    return implementation.GetMethods(BindingFlags.Public | BindingFlags.Instance)
        .Where(m => !m.IsSpecialName && m.DeclaringType!.Assembly == serviceType.Assembly && m.GetCustomAttribute<RemoteServiceAttribute>()?.IsEnabled != false);
}

// Higher means a better fit. Each required parameter missing from the body costs 10, each body key
// naming no parameter costs 100, and each key of an object value that the parameter type lacks
// costs 5. Example, if both DownloadRemoteFile overloads name their parameter input: a body input
// of {remoteFileUrl, fileName, applicationClientId} scores 0 for DownloadRemoteFileRequest and -5
// for DownloadRemoteFileTenantRequestDto.
static int Score(MethodInfo method, JObject body)
{
    var parameters = method.GetParameters();
    var score = -10 * parameters.Count(p => !p.HasDefaultValue && body.GetValue(p.Name!, StringComparison.OrdinalIgnoreCase) == null);
    foreach (var property in body.Properties())
    {
        var parameter = parameters.FirstOrDefault(p => string.Equals(p.Name, property.Name, StringComparison.OrdinalIgnoreCase));
        if (parameter == null)
        {
            score -= 100;
        }
        else if (property.Value is JObject dto)
        {
            score -= 5 * dto.Properties().Count(p => parameter.ParameterType.GetProperty(p.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase) == null);
        }
    }
    return score;
}

// Breaks a tie between overloads: the one whose DTOs have the fewest members that the body leaves out.
static int Unsent(MethodInfo method, JObject body)
{
    // Example: input {remoteFileUrl, fileName} scores 0 for both DownloadRemoteFile overloads. The
    // Request overload leaves applicationClientId unsent (1) and the Tenant overload leaves
    // nothing unsent (0), so the Tenant overload wins.
    return method.GetParameters().Sum(p => body.GetValue(p.Name!, StringComparison.OrdinalIgnoreCase) is JObject dto
        ? p.ParameterType.GetProperties().Count(x => dto.GetValue(x.Name, StringComparison.OrdinalIgnoreCase) == null) : 0);
}

// Top-level body keys are parameter names. When onResult is given, it replaces the normal output.
// BusinessException becomes 403 with its Code, EntityNotFoundException becomes 404, and other
// exceptions propagate.
async Task<IResult> ServeAsync(HttpContext http, Type serviceType, MethodInfo method, JObject body, Func<HttpContext, object, Task<IResult>>? onResult = null)
{
    try
    {
        // Authorize attributes count from the implementing class and the method, but
        // AllowAnonymous is honoured only on the method.
        var authorizes = method.DeclaringType!.GetCustomAttributes<AuthorizeAttribute>(true).Concat(method.GetCustomAttributes<AuthorizeAttribute>(true)).ToList();
        if (authorizes.Count > 0 && method.GetCustomAttribute<AllowAnonymousAttribute>() == null)
        {
            if (http.User.Identity?.IsAuthenticated != true)
            {
                return Error(401, "Unauthorized", "Sign in first.");
            }
            // Grants match on provider R with the user's role names as keys, the same way
            // SeedAsync writes them. Authorize without a policy only requires sign-in.
            var roles = http.RequestServices.GetRequiredService<ICurrentUser>().Roles;
            var granted = await http.RequestServices.GetRequiredService<DbContext>().Set<PermissionGrant>()
                .Where(g => g.ProviderName == "R" && roles.Contains(g.ProviderKey)).Select(g => g.Name).ToListAsync();
            var missing = authorizes.Select(a => a.Policy).FirstOrDefault(policy => policy != null && !granted.Contains(policy));
            if (missing != null)
            {
                return Error(403, "Forbidden", $"Permission {missing} is not granted.");
            }
        }

        var serializer = JsonSerializer.CreateDefault();
        var arguments = new List<object?>();
        var errors = new List<ValidationResult>();
        foreach (var parameter in method.GetParameters())
        {
            var token = body.GetValue(parameter.Name!, StringComparison.OrdinalIgnoreCase);
            object? value;
            try
            {
                // Otherwise the declared default is used, then a zero value for value types, then
                // null; a missing int with no default becomes 0.
                value = token != null && token.Type != JTokenType.Null ? token.ToObject(parameter.ParameterType, serializer)
                    : parameter.HasDefaultValue ? parameter.DefaultValue
                    : parameter.ParameterType.IsValueType ? Activator.CreateInstance(parameter.ParameterType) : null;
            }
            catch (Exception e) when (e is JsonException or FormatException or ArgumentException)
            {
                // The error list stops the call before the method is invoked.
                errors.Add(new ValidationResult($"{parameter.Name}: {e.Message}"));
                continue;
            }
            // Any class other than string counts as a DTO. It must be sent unless it has a
            // default, and all its properties' data annotations are checked.
            var isDto = parameter.ParameterType.IsClass && parameter.ParameterType != typeof(string);
            if (value == null && isDto && !parameter.HasDefaultValue)
            {
                errors.Add(new ValidationResult($"{parameter.Name} is required."));
            }
            Validator.TryValidateValue(value!, new ValidationContext(body) { MemberName = parameter.Name, DisplayName = parameter.Name! }, errors, parameter.GetCustomAttributes<ValidationAttribute>());
            if (value != null && isDto)
            {
                Validator.TryValidateObject(value, new ValidationContext(value), errors, true);
            }
            arguments.Add(value);
        }
        if (errors.Count > 0)
        {
            return Error(400, "Validation", string.Join(" ", errors.Select(e => e.ErrorMessage)));
        }

        object? result;
        try
        {
            result = method.Invoke(http.RequestServices.GetRequiredService(serviceType), arguments.ToArray());
        }
        catch (TargetInvocationException e) when (e.InnerException != null)
        {
            // Rethrowing the inner exception lets the handlers below see the service's own
            // exception.
            throw e.InnerException;
        }
        if (result is Task task)
        {
            await task;
            // The await must finish before Result is read. A plain Task leaves null, which is
            // written as JSON null.
            result = method.ReturnType.IsGenericType ? method.ReturnType.GetProperty("Result")!.GetValue(task) : null;
        }
        // Persists everything tracked during the call, and a call that throws never gets here. The
        // save also runs before onResult, so sign-in changes are stored before the cookie is
        // issued.
        await http.RequestServices.GetRequiredService<DbContext>().SaveChangesAsync();

        if (onResult != null)
        {
            return await onResult(http, result!);
        }
        if (result is IActionResult actionResult)
        {
            await actionResult.ExecuteResultAsync(new ActionContext(http, http.GetRouteData(), new ActionDescriptor()));
            return Results.Empty;
        }
        return Results.Text(JsonConvert.SerializeObject(result, jsonSettings), "application/json");
    }
    catch (BusinessException e)
    {
        return Error(403, e.Code ?? "BusinessError", e.Message);
    }
    catch (EntityNotFoundException e)
    {
        return Error(404, "EntityNotFound", e.Message);
    }
}

// A null or non-user result answers 401. Otherwise the principal is built under the default
// identity name, the cookie is issued, and the answer carries id and userName.
static async Task<IResult> SignInAsync(HttpContext http, object result)
{
    if (result is not IdentityUser user)
    {
        return Error(401, "SignInFailed", "The phone or code is not right.");
    }
    var principal = await http.RequestServices.GetRequiredService<IGrantPublicAppService>().CreateUserPrincipal(user);
    await http.SignInAsync(IdentityConstants.ApplicationScheme, principal);
    return Results.Json(new { id = user.Id, userName = user.UserName });
}

static IResult Error(int status, string code, string message)
{
    return Results.Json(new { error = new { code, message } }, statusCode: status);
}

static IResult NotAnObject()
{
    return Error(400, "Validation", "The body is not a JSON object.");
}

// Null when the body is not a JSON object: the routes then answer NotAnObject().
static async Task<JObject?> ReadBodyAsync(HttpContext http)
{
    // An empty or whitespace body reads as an empty object, so methods without parameters need no
    // body. A JSON array also fails JObject.Parse.
    var text = await new StreamReader(http.Request.Body).ReadToEndAsync();
    try
    {
        return string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text);
    }
    catch (JsonReaderException)
    {
        return null;
    }
}

// Each step is skipped when its data already exists, so restarts create nothing twice.
static async Task SeedAsync(IServiceProvider rootProvider, IConfiguration configuration)
{
    using var scope = rootProvider.CreateScope();
    var provider = scope.ServiceProvider;
    var db = provider.GetRequiredService<SiteDbContext>();
    // Builds the schema from the model only when the database is missing.
    await db.Database.EnsureCreatedAsync();

    var roleManager = provider.GetRequiredService<IdentityRoleManager>();
    if (await roleManager.FindByNameAsync("admin") == null)
    {
        await roleManager.CreateAsync(new IdentityRole(Guid.NewGuid(), "admin"));
    }
    var phone = configuration["Seed:AdminPhone"];
    // If no user has the configured phone, a user named admin is created with that phone confirmed
    // and the configured password, then added to the admin role.
    if (!await db.Set<IdentityUser>().AnyAsync(u => u.PhoneNumber == phone))
    {
        var userManager = provider.GetRequiredService<IdentityUserManager>();
        var admin = new IdentityUser(Guid.NewGuid(), "admin", "admin@localhost", null);
        admin.SetPhoneNumber(phone, true);
        await userManager.CreateAsync(admin, configuration["Seed:AdminPassword"]!);
        await userManager.AddToRoleAsync(admin, "admin");
    }

    // Every Authorize policy on the assembly's types and public methods becomes an admin-role
    // grant, so that role passes every check in ServeAsync.
    var permissions = typeof(SiteApplicationModule).Assembly.GetTypes()
        .SelectMany(type => type.GetCustomAttributes<AuthorizeAttribute>().Concat(type.GetMethods().SelectMany(m => m.GetCustomAttributes<AuthorizeAttribute>())))
        .Select(a => a.Policy).Where(policy => policy != null).Distinct();
    foreach (var permission in permissions)
    {
        if (!await db.Set<PermissionGrant>().AnyAsync(g => g.Name == permission && g.ProviderName == "R" && g.ProviderKey == "admin"))
        {
            db.Add(new PermissionGrant(Guid.NewGuid(), permission, "R", "admin"));
        }
    }
    await db.SaveChangesAsync();
}

public partial class Program
{
}
