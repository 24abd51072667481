// The back-end stand-in: a small working replacement of the app's ABP-style REST server, which
// cannot be had here. State is kept in memory, seeded from seed.json (the event dates there are
// offsets from today). Every answer has the ABP shape { success, result, error, unAuthorizedRequest }.
// Start: dotnet run --project stubs/QuasaNex.Api (binds http://127.0.0.1:21021 unless --urls is given).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace QuasaNex.Api
{
    public static class Program
    {
        public const string DefaultUrl = "http://127.0.0.1:21021";

        public static void Main(string[] args) => Create(args).Run();

        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.ClearProviders();
            if (string.IsNullOrEmpty(builder.Configuration["urls"]))
            {
                builder.WebHost.UseUrls(DefaultUrl);
            }
            var app = builder.Build();
            var store = new Store(Path.Combine(AppContext.BaseDirectory, "seed.json"));
            MapEndpoints(app, store);
            return app;
        }

        private static void MapEndpoints(WebApplication app, Store store)
        {
            const string services = "/api/services/app";

            app.MapPost("/api/TokenAuth/Authenticate", (AuthenticateModel input) =>
            {
                var user = store.FindUser(input.UserNameOrEmailAddress);
                if (user == null || user.Password != input.Password)
                {
                    return Error(StatusCodes.Status500InternalServerError, 0, "Login failed!", "Invalid user name or password");
                }
                // The token is a random string kept only in memory and never checked for age or
                // revoked, so the expireInSeconds value is only reported and a restart drops every
                // token. An ABP server instead issues a signed JWT that stops working after that
                // time.
                var token = Guid.NewGuid().ToString("N");
                store.Tokens[token] = user.Id;
                return Ok(new { accessToken = token, expireInSeconds = 86400, userId = user.Id, fullName = $"{user.Name} {user.Surname}" });
            });

            app.MapPost($"{services}/Account/Register", (RegisterModel input) =>
            {
                if (string.IsNullOrWhiteSpace(input.EmailAddress) || string.IsNullOrEmpty(input.Password))
                {
                    return Error(StatusCodes.Status400BadRequest, 0, "Your request is not valid!", "The e-mail address and the password are required.");
                }
                var user = store.AddUser(input.Name, input.Surname, input.EmailAddress, input.Password);
                if (user == null)
                {
                    return Error(StatusCodes.Status500InternalServerError, 1, "Email already taken", $"The e-mail {input.EmailAddress} is already registered.");
                }
                Console.WriteLine($"[api] registered user {user.Id} {user.EmailAddress}");
                return Ok(new { canLogin = true });
            });

            app.MapGet($"{services}/UserPreference/GetPreferences", (HttpRequest request) =>
                store.WithUser(request, user => Ok(new { categories = user.Categories, audiences = user.Audiences })));

            app.MapPost($"{services}/UserPreference/ManagePreferences", (HttpRequest request, PreferencesModel input) =>
                store.WithUser(request, user =>
                {
                    user.Categories = input.Categories ?? new List<int>();
                    user.Audiences = input.Audiences ?? new List<int>();
                    return Ok(null);
                }));

            app.MapGet($"{services}/Session/GetCurrentLoginInformations", (HttpRequest request) =>
                store.WithUser(request, user => Ok(new { user = UserDto(user) })));

            app.MapPut($"{services}/User/UpdateUserFullName", (HttpRequest request, FullNameModel input) =>
                store.WithUser(request, user =>
                {
                    if (string.IsNullOrWhiteSpace(input.Name) || string.IsNullOrWhiteSpace(input.Surname))
                    {
                        return Error(StatusCodes.Status400BadRequest, 0, "Your request is not valid!", "The name and the surname are required.");
                    }
                    user.Name = input.Name;
                    user.Surname = input.Surname;
                    return Ok(UserDto(user));
                }));

            app.MapGet($"{services}/Language/GetAll", () => Ok(new { items = store.Seed.Languages }));
            app.MapGet($"{services}/Category/GetAll", () => Ok(new { items = store.Seed.Categories }));
            app.MapGet($"{services}/Audience/GetAll", () => Ok(new { items = store.Seed.Audiences }));

            app.MapPost($"{services}/Email/ResetPassword", (HttpRequest request, ResetPasswordModel input) =>
            {
                var user = store.FindUser(input.ToEmail);
                if (user == null)
                {
                    return Error(StatusCodes.Status404NotFound, 0, "There is no user with this e-mail.", null);
                }
                // No mail is sent. The message, with a code that is stored nowhere and never
                // checked, is only written to standard output.
                var code = Guid.NewGuid().ToString("N");
                Console.WriteLine($"[mail] to: {user.EmailAddress} subject: Reset your password body: Hello {user.Name}, "
                    + $"open {request.Scheme}://{request.Host}/reset-password?code={code} to choose a new password.");
                return Ok(null);
            });

            app.MapPost($"{services}/Event/FindEvents", (HttpRequest request, FindEventsModel input) =>
            {
                if (!DateTime.TryParseExact(input.StartDate, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var day))
                {
                    return Error(StatusCodes.Status400BadRequest, 0, "Your request is not valid!", "StartDate must be yyyy-MM-dd.");
                }
                var imageBase = $"{request.Scheme}://{request.Host}/images/";
                var items = store.Events
                    .Where(e => e.StartDate.Date <= day && day <= e.EndDate.Date)
                    .Where(e => Miles(input.Latitude, input.Longitude, e.Latitude, e.Longitude) <= input.MilesAround)
                    .Select(e => new
                    {
                        id = e.Id,
                        eventId = e.Id,
                        name = e.Title,
                        title = e.Title,
                        description = e.Description,
                        startDate = e.StartDate,
                        endDate = e.EndDate,
                        urlInformation = e.Url,
                        eventImage = e.Image ? $"{imageBase}{e.Id}.png" : null,
                        latitude = e.Latitude,
                        longitude = e.Longitude
                    })
                    .ToList();
                return Ok(new { items });
            });

            // A blank 1x1 PNG stands in for every event image.
            app.MapGet("/images/{name}", (string name) => Results.Bytes(Convert.FromBase64String(
                "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/x8AAwMCAO+ip1sAAAAASUVORK5CYII="), "image/png"));
        }

        private static object UserDto(User user) =>
            new { id = user.Id, name = user.Name, surname = user.Surname, userName = user.EmailAddress, emailAddress = user.EmailAddress };

        internal static IResult Ok(object result) =>
            Results.Json(new { success = true, result, error = (object)null, unAuthorizedRequest = false });

        internal static IResult Error(int status, int code, string message, string details, bool unauthorized = false) =>
            Results.Json(new { success = false, result = (object)null, error = new { code, message, details }, unAuthorizedRequest = unauthorized }, statusCode: status);

        /// <summary>
        /// Great-circle distance in miles.
        /// </summary>
        private static double Miles(double lat1, double lon1, double lat2, double lon2)
        {
            double Radians(double degrees) => degrees * Math.PI / 180;
            var a = Math.Pow(Math.Sin(Radians(lat2 - lat1) / 2), 2)
                + Math.Cos(Radians(lat1)) * Math.Cos(Radians(lat2)) * Math.Pow(Math.Sin(Radians(lon2 - lon1) / 2), 2);
            return 3958.8 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }
    }

    public record AuthenticateModel(string UserNameOrEmailAddress, string Password);
    public record RegisterModel(string Name, string Surname, string UserName, string EmailAddress, string Password);
    public record PreferencesModel(List<int> Categories, List<int> Audiences);
    public record FullNameModel(string Name, string Surname);
    public record ResetPasswordModel(string ToEmail);
    public record FindEventsModel(int MilesAround, string StartDate, double Latitude, double Longitude);

    public class User
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Surname { get; set; }
        public string EmailAddress { get; set; }
        public string Password { get; set; }
        public List<int> Categories { get; set; } = new List<int>();
        public List<int> Audiences { get; set; } = new List<int>();
    }

    public class Event
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public bool Image { get; set; }
        public string Url { get; set; }
    }

    public class Seed
    {
        public List<User> Users { get; set; }
        public List<JsonElement> Languages { get; set; }
        public List<JsonElement> Categories { get; set; }
        public List<JsonElement> Audiences { get; set; }
        public List<SeedEvent> Events { get; set; }
    }

    public record SeedEvent(string Title, string Description, int DayOffset, string Time, double Hours, double Latitude, double Longitude, bool Image, string Url);

    /// <summary>
    /// The server's state: users, the bearer tokens handed out, and the events.
    /// </summary>
    public class Store
    {
        private readonly List<User> _users = new List<User>();

        public Store(string seedPath)
        {
            Seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(seedPath), new JsonSerializerOptions(JsonSerializerDefaults.Web));
            Seed.Users.ForEach(u => AddUser(u.Name, u.Surname, u.EmailAddress, u.Password));
            var today = DateTime.Today;
            Events = Seed.Events.Select((e, i) =>
            {
                var start = today.AddDays(e.DayOffset) + TimeSpan.Parse(e.Time, CultureInfo.InvariantCulture);
                return new Event
                {
                    Id = i + 1, Title = e.Title, Description = e.Description, StartDate = start, EndDate = start.AddHours(e.Hours),
                    Latitude = e.Latitude, Longitude = e.Longitude, Image = e.Image, Url = e.Url
                };
            }).ToList();
        }

        public Seed Seed { get; }
        public List<Event> Events { get; }
        public ConcurrentDictionary<string, int> Tokens { get; } = new ConcurrentDictionary<string, int>();

        public User FindUser(string emailAddress)
        {
            lock (_users)
            {
                return _users.FirstOrDefault(u => string.Equals(u.EmailAddress, emailAddress?.Trim(), StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>
        /// Null when the e-mail is already registered.
        /// </summary>
        public User AddUser(string name, string surname, string emailAddress, string password)
        {
            lock (_users)
            {
                if (FindUser(emailAddress) != null)
                {
                    return null;
                }
                var user = new User { Id = _users.Count + 1, Name = name, Surname = surname, EmailAddress = emailAddress.Trim(), Password = password };
                _users.Add(user);
                return user;
            }
        }

        /// <summary>
        /// Runs the call for the user of the request's bearer token; an unknown token gets the
        /// unauthorized answer.
        /// </summary>
        public IResult WithUser(HttpRequest request, Func<User, IResult> call)
        {
            var header = request.Headers.Authorization.ToString();
            var token = header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header.Substring(7).Trim() : null;
            if (token == null || !Tokens.TryGetValue(token, out var userId))
            {
                return Program.Error(StatusCodes.Status401Unauthorized, 0, "Current user did not login to the application!", null, true);
            }
            User user;
            lock (_users)
            {
                user = _users.First(u => u.Id == userId);
            }
            lock (user)
            {
                return call(user);
            }
        }
    }
}
