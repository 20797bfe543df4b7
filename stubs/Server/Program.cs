// Stand-in for the game's backup/data server. The real server is not rebuilt; this plain stand-in
// is written from the game's callers (src/CreateUserService.cs, src/DataStorageService.cs,
// src/ExternalDataLoader.cs, src/TitleScene.cs) so that the code can run. It does what those calls
// need: it creates accounts, hands out the upload fields that the game posts back with its file,
// stores the file under its key and serves it back, and serves static files.
//
// Routes (any host; the client's hosts are sent here by the WWW stand-in):
//   POST /api/bgs_user                  (game_id, user_id: not read) -> new account (9-digit id, token)
//   POST /api/data/upload_params        bgs_token                   -> storage url + the 5 upload fields
//   POST /bgs-storage/                  multipart: the 5 fields, file -> 204, file stored under key
//   POST /api/data/upload_complete      bgs_token                   -> 12-character password
//   POST /api/data/url                  bgs_token[, input_id, password] -> blob url, suspended_code 0
//   GET  /bgs-storage/{key}             -> the stored blob
//   POST /api/data/download_complete    bgs_token (input_id: not read) -> suspended false
//   GET  /{path}                        -> file from the static folder (manifest, data files, news)
// API replies are HTTP 200 with {status, entities, code, message}; a failure carries code 4xx and
// entities null, which the client reads through AppHelper.IsServerCodeError.
//
// Settings (environment variable or command line "--NAME value"):
//   SERVER_HTTP_PORT (default 5080), SERVER_HTTPS_PORT (default 5443),
//   SERVER_STATIC_DIR (default "server-static" in the working directory).

using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using Microsoft.Extensions.FileProviders;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
int httpPort = int.Parse(builder.Configuration["SERVER_HTTP_PORT"] ?? "5080");
int httpsPort = int.Parse(builder.Configuration["SERVER_HTTPS_PORT"] ?? "5443");
string staticDir = Path.GetFullPath(builder.Configuration["SERVER_STATIC_DIR"] ?? "server-static");
Directory.CreateDirectory(staticDir);

var cert = CreateCertificate();
builder.WebHost.ConfigureKestrel(k =>
{
    k.Listen(IPAddress.Loopback, httpPort);
    k.Listen(IPAddress.Loopback, httpsPort, o => o.UseHttps(cert));
});

var app = builder.Build();
var store = new Store();
var json = new JsonSerializerOptions { PropertyNamingPolicy = null };

app.Use(async (ctx, next) =>
{
    await next();
    var r = ctx.Request;
    Console.WriteLine($"{r.Method} {r.Scheme}://{r.Host}{r.Path}{r.QueryString} -> {ctx.Response.StatusCode}");
});
app.UseStaticFiles(new StaticFileOptions
{
    FileProvider = new PhysicalFileProvider(staticDir),
    ServeUnknownFileTypes = true, // Manifest.and
    DefaultContentType = "application/octet-stream",
});

IResult Ok(object entities) => Results.Json(new { status = "success", entities, code = 200, message = "OK" }, json);
IResult Fail(int code, string message) => Results.Json(new { status = "error", entities = (object?)null, code, message }, json);
string StorageBase(HttpRequest r) => $"{r.Scheme}://{r.Host}/bgs-storage/";

// CreateUserService.CreateUserBgs: the game sends game_id (TransUtil.GameId "501") and an empty
// user_id (StartCreateUserBgs); neither is read here.
app.MapPost("/api/bgs_user", () =>
{
    var u = store.CreateUser();
    return Ok(new { bgs_user_id = u.Id, bgs_token = u.Token });
});

// DataStorageService.UploadDataBgs, step 1: where to post the file, and the five fields that the
// game posts back with it (UploadClassField.CreateHeader needs each of them); only key is read.
app.MapPost("/api/data/upload_params", async (HttpRequest req) =>
{
    var f = await ReadForm(req);
    var u = store.UserByToken(await Text(f, "bgs_token"));
    if (u == null) return Fail(401, "invalid bgs_token");
    string key = store.BeginUpload(u);
    return Ok(new
    {
        url = StorageBase(req),
        fields = new { AWSAccessKeyId = "", key, policy = "", signature = "", acl = "" },
    });
});

// DataStorageService.UploadDataBgs, step 2: the multipart post to the storage url. The game adds
// the fields with AddBinaryData, so they may come as file parts; both forms are read.
app.MapPost("/bgs-storage/", async (HttpRequest req) =>
{
    var f = await ReadForm(req);
    store.PutBlob(await Text(f, "key"), await Part(f, "file") ?? []);
    return Results.StatusCode(204);
});

// DataStorageService.UploadComleteBgs: the uploaded file becomes the user's backup, with a new
// 12-character password (split 4/4/4 by ReplacePasswordStr and TanmatuIkouWindowComponent).
app.MapPost("/api/data/upload_complete", async (HttpRequest req) =>
{
    var f = await ReadForm(req);
    var u = store.UserByToken(await Text(f, "bgs_token"));
    if (u == null) return Fail(401, "invalid bgs_token");
    string? password = store.CompleteUpload(u);
    if (password == null) return Fail(404, "no uploaded data");
    return Ok(new { password });
});

// DataStorageService.GetDownloadUrlBgs: input_id and password come only together; without them
// the token's own user's backup is meant.
app.MapPost("/api/data/url", async (HttpRequest req) =>
{
    var f = await ReadForm(req);
    var u = store.UserByToken(await Text(f, "bgs_token"));
    if (u == null) return Fail(401, "invalid bgs_token");
    string inputId = await Text(f, "input_id"), password = await Text(f, "password");
    var owner = password.Length == 0 && inputId.Length == 0 ? u : store.UserByIdAndPassword(inputId, password);
    string? key = owner == null ? null : store.BackupKey(owner);
    if (key == null) return Fail(404, "wrong id or password, or no backup");
    return Ok(new { url = StorageBase(req) + key, suspended_code = 0 });
});

app.MapGet("/bgs-storage/{**key}", (string key) =>
{
    byte[]? blob = store.GetBlob(key);
    return blob == null ? Results.NotFound() : Results.Bytes(blob, "application/octet-stream");
});

// DataStorageService.DownloadComleteBgs: the restore is done; the account is not suspended.
app.MapPost("/api/data/download_complete", async (HttpRequest req) =>
{
    var f = await ReadForm(req);
    if (store.UserByToken(await Text(f, "bgs_token")) == null) return Fail(401, "invalid bgs_token");
    return Ok(new { suspended = false });
});

app.Lifetime.ApplicationStarted.Register(() =>
{
    Console.WriteLine("Game server stand-in listening on:");
    Console.WriteLine($"  http://127.0.0.1:{httpPort}");
    Console.WriteLine($"  https://127.0.0.1:{httpsPort}  (self-signed certificate, SHA-1 {cert.Thumbprint})");
    Console.WriteLine($"Static files from {staticDir}");
});
app.Run();

static async Task<IFormCollection> ReadForm(HttpRequest req) =>
    req.HasFormContentType ? await req.ReadFormAsync() : FormCollection.Empty;

static async Task<byte[]?> Part(IFormCollection f, string name)
{
    if (f.TryGetValue(name, out var v) && v.Count > 0) return Encoding.UTF8.GetBytes(v.ToString());
    var file = f.Files.GetFile(name);
    if (file == null) return null;
    using var ms = new MemoryStream();
    await file.CopyToAsync(ms);
    return ms.ToArray();
}

static async Task<string> Text(IFormCollection f, string name) =>
    await Part(f, name) is { } b ? Encoding.UTF8.GetString(b) : string.Empty;

static X509Certificate2 CreateCertificate()
{
    using var rsa = RSA.Create(2048);
    var req = new CertificateRequest("CN=localhost", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
    var san = new SubjectAlternativeNameBuilder();
    san.AddDnsName("localhost");
    san.AddIpAddress(IPAddress.Loopback);
    req.CertificateExtensions.Add(san.Build());
    req.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, false));
    req.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(
        new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false)); // server authentication
    using var made = req.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
    return X509CertificateLoader.LoadPkcs12(made.Export(X509ContentType.Pkcs12), null);
}

/// <summary>Accounts, uploads and backups, kept in memory for the life of the process.</summary>
sealed class Store
{
    const string PasswordChars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789"; // no 0/O, 1/I: typed back by hand

    public sealed class User
    {
        public int Id;
        public string Token = "";
        public string? PendingKey, BackupKey, Password;
    }

    readonly object gate = new();
    readonly Dictionary<int, User> byId = new();
    readonly Dictionary<string, User> byToken = new();
    readonly Dictionary<string, byte[]> blobs = new();

    public User CreateUser()
    {
        lock (gate)
        {
            int id;
            do id = RandomNumberGenerator.GetInt32(100_000_000, 1_000_000_000); while (byId.ContainsKey(id));
            var u = new User { Id = id, Token = Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(20)) };
            byId[id] = u;
            byToken[u.Token] = u;
            return u;
        }
    }

    public User? UserByToken(string token)
    {
        lock (gate) return byToken.GetValueOrDefault(token);
    }

    public User? UserById(string id)
    {
        lock (gate) return int.TryParse(id, out int n) ? byId.GetValueOrDefault(n) : null;
    }

    public User? UserByIdAndPassword(string id, string password)
    {
        var u = UserById(id);
        lock (gate)
            return u?.Password != null && string.Equals(u.Password, password, StringComparison.OrdinalIgnoreCase) ? u : null;
    }

    public string BeginUpload(User u)
    {
        lock (gate)
        {
            if (u.PendingKey != null) blobs.Remove(u.PendingKey);
            return u.PendingKey = $"backup/{u.Id}/{Guid.NewGuid():N}";
        }
    }

    public void PutBlob(string key, byte[] data)
    {
        lock (gate) blobs[key] = data;
    }

    public byte[]? GetBlob(string key)
    {
        lock (gate) return blobs.GetValueOrDefault(key);
    }

    /// <summary>Makes the pending upload the user's backup; null when nothing was uploaded.</summary>
    public string? CompleteUpload(User u)
    {
        lock (gate)
        {
            if (u.PendingKey == null || !blobs.ContainsKey(u.PendingKey)) return null;
            if (u.BackupKey != null) blobs.Remove(u.BackupKey);
            u.BackupKey = u.PendingKey;
            u.PendingKey = null;
            u.Password = RandomNumberGenerator.GetString(PasswordChars, 12);
            return u.Password;
        }
    }

    public string? BackupKey(User u)
    {
        lock (gate) return u.BackupKey;
    }
}
