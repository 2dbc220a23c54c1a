// Stand-in for the game's server (not the real one), on loopback: the /LoveGame/*.php endpoints that
// the scripts post to, answering in the shapes they read, and the asset bundles, zipped from
// bundles/<bundle name>/ as they are asked for. Nothing assigns user ids here, so a player is known by
// the token it was given.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;

// Each request's form token selects a Player from Players, and a new Player is created the first
// time a token appears. An unknown or missing token therefore starts with no keys and no refresh
// time. Handlers lock that Player while they change it. A daily reward claim made before
// nextRefresh is answered with 403. Otherwise the claim adds DailyRewardKeys and returns the new
// total with a refresh time one UTC day later, so 0 keys become 2.
GameServer.Build(args).Run();

public class Player
{
    public int keys;
    public DateTime nextRefresh;
    public readonly List<Dictionary<string, string>> actions = new List<Dictionary<string, string>>();
    public readonly List<Dictionary<string, string>> bookStatus = new List<Dictionary<string, string>>();
}

public static class GameServer
{
    public const int DailyRewardKeys = 2;
    public static readonly string CertificatePath = Path.Combine(AppContext.BaseDirectory, "server-cert.pem");
    public static readonly ConcurrentDictionary<string, Player> Players = new ConcurrentDictionary<string, Player>();

    public static WebApplication Build(string[] args)
    {
        // An https:// address in --urls is served with a certificate made at each start, for localhost and
        // 127.0.0.1; its public part is written to CertificatePath for a client to trust.
        X509Certificate2 certificate = CreateCertificate();
        File.WriteAllText(CertificatePath, certificate.ExportCertificatePem());
        WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
        builder.WebHost.ConfigureKestrel(kestrel => kestrel.ConfigureHttpsDefaults(https => https.ServerCertificate = certificate));
        WebApplication app = builder.Build();

        app.MapPost("/LoveGame/get_token_api.php", () => new { token = Guid.NewGuid().ToString("N"), result_code = "200" });
        app.MapPost("/LoveGame/update_user_action_api.php", (HttpRequest request) => Record(request, p => p.actions));
        app.MapPost("/LoveGame/update_book_status_api.php", (HttpRequest request) => Record(request, p => p.bookStatus));
        app.MapPost("/LoveGame/update_daily_reward_api.php", async (HttpRequest request) =>
        {
            Player player = PlayerOf(await request.ReadFormAsync());
            lock (player)
            {
                if (DateTime.UtcNow < player.nextRefresh)
                {
                    return Results.Json(new { result_code = "403" });
                }
                player.keys += DailyRewardKeys;
                player.nextRefresh = DateTime.UtcNow.AddDays(1);
                var result = new { key = player.keys, daily_refresh_time = player.nextRefresh.ToString("yyyy-MM-dd HH:mm:ss") };
                return Results.Json(new { result, result_code = "200" });
            }
        });
        app.MapPost("/LoveGame/send_iap_receipt_api.php", () => new { result = "unpaid: the stand-in cannot verify a store receipt", result_code = "402" });
        app.MapGet("/bundles/{platform}/{version}/{bundleName}", (string bundleName) =>
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "bundles", bundleName);
            if (!Directory.Exists(folder))
            {
                return Results.NotFound();
            }
            var zip = new MemoryStream();
            ZipFile.CreateFromDirectory(folder, zip);
            return Results.Bytes(zip.ToArray(), "application/octet-stream");
        });
        return app;
    }

    static X509Certificate2 CreateCertificate()
    {
        using (ECDsa key = ECDsa.Create(ECCurve.NamedCurves.nistP256))
        {
            var request = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256);
            var names = new SubjectAlternativeNameBuilder();
            names.AddDnsName("localhost");
            names.AddIpAddress(IPAddress.Loopback);
            request.CertificateExtensions.Add(names.Build());
            return request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
        }
    }

    static Player PlayerOf(IFormCollection form) => Players.GetOrAdd(form["token"].ToString(), _ => new Player());

    static async Task<object> Record(HttpRequest request, Func<Player, List<Dictionary<string, string>>> list)
    {
        IFormCollection form = await request.ReadFormAsync();
        Player player = PlayerOf(form);
        lock (player)
        {
            list(player).Add(form.ToDictionary(f => f.Key, f => f.Value.ToString()));
        }
        Console.WriteLine(request.Path + ": " + string.Join(", ", form.Select(f => f.Key + "=" + f.Value)));
        return new { result = "recorded", result_code = "200" };
    }
}
