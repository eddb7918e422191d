// Stand-in for the voice board's web API, which can't be had here: it serves its own small data
// from data.json, clips/ and images/, the clips encrypted as the app decrypts them.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text.Json;

VoiceBoardApi.ApiServer.Create(args).Run();

namespace VoiceBoardApi
{
    /// <summary>A clip.</summary>
    public record Item(Guid Id, string Name, string Audio);

    /// <summary>A group of clips.</summary>
    public record Group(Guid Id, string Name, string Description, string Image, Item[] Items);

    /// <summary>A category of groups.</summary>
    public record Category(Guid Id, string Name, Group[] Groups);

    /// <summary>Builds the stand-in API; its URLs are built from the address it is asked on.</summary>
    public static class ApiServer
    {
        private static readonly byte[] Key = Convert.FromBase64String("2ECqop1NUViIE5Mlhd5viDkquylXe4ZHUXxI/pgIbfo=");

        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
            var app = builder.Build();
            var dir = AppContext.BaseDirectory;
            var categories = JsonSerializer.Deserialize<Category[]>(File.ReadAllText(Path.Combine(dir, "data.json")));
            var groups = categories.SelectMany(c => c.Groups).ToArray();
            var items = groups.SelectMany(g => g.Items.Select(i => (Item: i, Group: g))).ToDictionary(x => x.Item.Id);
            var counts = new ConcurrentDictionary<Guid, int>();
            string Url(HttpRequest r, string folder, string file) => $"{r.Scheme}://{r.Host}{r.PathBase}/v1/Public/{folder}/{file}";
            IResult Image(string file) => File.Exists(Path.Combine(dir, "images", Path.GetFileName(file))) ? Results.File(Path.Combine(dir, "images", Path.GetFileName(file)), "image/png") : Results.NotFound();
            object Clip(HttpRequest r, Item i) => new { i.Id, i.Name, AudioUrl = Url(r, "Audio", i.Audio) };
            object Details(HttpRequest r, Group g) => new { g.Id, g.Name, g.Description, ImageUrl = Url(r, "Images", g.Image), Items = g.Items.Select(i => Clip(r, i)) };

            var api = app.MapGroup("/v1/Public");
            api.MapGet("/Categories", () => categories.Select(c => new { c.Id, c.Name }));
            api.MapGet("/Categories/{id:guid}", (Guid id, HttpRequest r) => categories.FirstOrDefault(c => c.Id == id) is { } c ? Results.Ok(new { c.Id, c.Name, Groups = c.Groups.Select(g => Details(r, g)) }) : Results.NotFound());
            api.MapGet("/Groups/Details/{id:guid}", (Guid id, HttpRequest r) => groups.FirstOrDefault(g => g.Id == id) is { } g ? Results.Ok(Details(r, g)) : Results.NotFound());
            api.MapGet("/Items", (HttpRequest r) => items.Values.Select(x => Clip(r, x.Item)));
            api.MapPost("/Items/{id:guid}/Count", (Guid id) => items.ContainsKey(id) ? Results.Ok(counts.AddOrUpdate(id, 1, (_, n) => n + 1)) : Results.NotFound());
            api.MapGet("/Items/{id:guid}/Count", (Guid id) => items.ContainsKey(id) ? Results.Ok(counts.GetValueOrDefault(id)) : Results.NotFound());
            api.MapGet("/Items/{id:guid}/SocialImage", (Guid id) => items.TryGetValue(id, out var x) ? Image(x.Group.Image) : Results.NotFound());
            api.MapGet("/Images/{file}", Image);
            api.MapGet("/Audio/{file}", (string file) =>
            {
                var path = Path.Combine(dir, "clips", Path.GetFileName(file));
                if (!File.Exists(path))
                {
                    return Results.NotFound();
                }
                using var aes = Aes.Create();
                aes.Key = Key;
                return Results.Bytes([.. aes.IV, .. aes.EncryptCbc(File.ReadAllBytes(path), aes.IV)], "application/octet-stream");
            });
            return app;
        }
    }
}
