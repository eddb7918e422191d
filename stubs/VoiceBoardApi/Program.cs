// Stand-in for the voice board's web API (the real server can't be had here): serves its own small data from data.json, clips/ and images/.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text.Json;

VoiceBoardApi.ApiServer.Create(args).Run();

namespace VoiceBoardApi
{
    /// <summary>A quote and its clip.</summary>
    public record Item(Guid Id, string Name, string Audio);

    /// <summary>A group of items.</summary>
    public record Group(Guid Id, string Name, string Description, string Image, Item[] Items);

    /// <summary>A category of groups.</summary>
    public record Category(Guid Id, string Name, Group[] Groups);

    /// <summary>Builds the stand-in API.</summary>
    public static class ApiServer
    {
        private static readonly byte[] _key = Convert.FromBase64String("2ECqop1NUViIE5Mlhd5viDkquylXe4ZHUXxI/pgIbfo=");

        public static WebApplication Create(string[] args)
        {
            var b = WebApplication.CreateBuilder(args);
            b.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
            var app = b.Build();
            var dir = AppContext.BaseDirectory;
            var cats = JsonSerializer.Deserialize<Category[]>(File.ReadAllText(Path.Combine(dir, "data.json")));
            var groups = cats.SelectMany(c => c.Groups).ToArray();
            var items = groups.SelectMany(g => g.Items.Select(i => (i, g))).ToDictionary(x => x.i.Id);
            var counts = new ConcurrentDictionary<Guid, int>();
            string Url(HttpRequest r, string k, string f) => $"{r.Scheme}://{r.Host}{r.PathBase}/v1/Public/{k}/{f}";
            string Find(string d, string f) => Path.Combine(dir, d, Path.GetFileName(f)) is var p && File.Exists(p) ? p : null;
            var api = app.MapGroup("/v1/Public");
            api.MapGet("/Categories", () => cats.Select(c => new { c.Id, c.Name }));
            api.MapGet("/Categories/{id:guid}", (Guid id, HttpRequest r) =>
                cats.FirstOrDefault(c => c.Id == id) is { } c
                    ? Results.Ok(new { c.Id, c.Name, Groups = c.Groups.Select(g => new { g.Id, g.Name, g.Description, ImageUrl = Url(r, "Images", g.Image) }) })
                    : Results.NotFound());
            api.MapGet("/Groups/Details/{id:guid}", (Guid id, HttpRequest r) =>
                groups.FirstOrDefault(g => g.Id == id) is { } g
                    ? Results.Ok(new { g.Id, g.Name, g.Description, ImageUrl = Url(r, "Images", g.Image), Items = g.Items.Select(i => new { i.Id, i.Name, AudioUrl = Url(r, "Audio", i.Audio) }) })
                    : Results.NotFound());
            api.MapGet("/Items", (HttpRequest r) => items.Values.Select(x => new { x.i.Id, x.i.Name, AudioUrl = Url(r, "Audio", x.i.Audio) }));
            api.MapPost("/Items/{id:guid}/Count", (Guid id) =>
                items.ContainsKey(id) ? Results.Ok(counts.AddOrUpdate(id, 1, (_, n) => n + 1)) : Results.NotFound());
            api.MapGet("/Items/{id:guid}/Count", (Guid id) =>
                items.ContainsKey(id) ? Results.Ok(counts.GetValueOrDefault(id)) : Results.NotFound());
            api.MapGet("/Items/{id:guid}/SocialImage", (Guid id) =>
                items.TryGetValue(id, out var x) ? Results.File(Find("images", x.g.Image), "image/png") : Results.NotFound());
            api.MapGet("/Images/{file}", (string file) =>
                Find("images", file) is { } p ? Results.File(p, "image/png") : Results.NotFound());
            api.MapGet("/Audio/{file}", (string file) =>
            {
                if (Find("clips", file) is not { } p)
                {
                    return Results.NotFound();
                }
                using var aes = Aes.Create();
                aes.Key = _key;
                return Results.Bytes([.. aes.IV, .. aes.EncryptCbc(File.ReadAllBytes(p), aes.IV)], "application/octet-stream");
            });
            return app;
        }
    }
}
