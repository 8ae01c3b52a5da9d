using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using ZALVOTRO.UntisTool.Services.Update;

namespace ZALVOTRO.Tests.Host;

/// <summary>
/// The update client against a static file server on 127.0.0.1 (free port): update file, MSI
/// download and its SHA-256 check.
/// </summary>
public sealed class UpdateClientTests : IDisposable
{
    private readonly HttpListener _server = new();
    private readonly Dictionary<string, byte[]> _files = [];
    private readonly string _directory = Directory.CreateTempSubdirectory("update").FullName;
    private readonly string _baseUrl;

    public UpdateClientTests()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        _baseUrl = $"http://127.0.0.1:{port}/";
        _server.Prefixes.Add(_baseUrl);
        _server.Start();
        _ = ServeAsync();
    }

    private async Task ServeAsync()
    {
        while (_server.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await _server.GetContextAsync();
            }
            catch (Exception ex) when (ex is HttpListenerException or ObjectDisposedException)
            {
                return;
            }

            if (_files.TryGetValue(context.Request.Url!.AbsolutePath, out var content))
            {
                context.Response.ContentLength64 = content.Length;
                await context.Response.OutputStream.WriteAsync(content);
            }
            else
            {
                context.Response.StatusCode = 404;
            }
            context.Response.Close();
        }
    }

    private UpdateClient PublishUpdate(byte[] msi, string checksum)
    {
        _files["/ZALVOTRO.UntisTool.msi"] = msi;
        _files["/update.xml"] = Encoding.UTF8.GetBytes($"""
            <?xml version="1.0" encoding="utf-8"?>
            <item>
              <version>2026.2.0</version>
              <url>{_baseUrl}ZALVOTRO.UntisTool.msi</url>
              <checksum algorithm="SHA256">{checksum}</checksum>
              <mandatory>false</mandatory>
            </item>
            """);
        var options = new UpdateOptions
        {
            UpdateUrl = new Uri(_baseUrl + "update.xml"),
            RegistryKeyPath = "SOFTWARE\\Policies\\ZALVOTRO\\ZALVOTRO_Untis_Tool",
            DownloadDirectory = _directory,
        };
        return new UpdateClient(options, UpdateClient.CreateHttpClient());
    }

    [Fact]
    public async Task Download_WithMatchingChecksum_SavesTheInstaller()
    {
        byte[] msi = RandomNumberGenerator.GetBytes(200_000);
        var client = PublishUpdate(msi, Convert.ToHexString(SHA256.HashData(msi)).ToLowerInvariant());
        var reported = new List<double>();

        var info = await client.GetUpdateInfoAsync();
        string path = await client.DownloadAsync(info, new SynchronousProgress(reported.Add));

        Assert.Equal(new Version(2026, 2, 0), info.Version);
        Assert.Equal(Path.Combine(_directory, "ZALVOTRO.UntisTool.msi"), path);
        Assert.Equal(msi, File.ReadAllBytes(path));
        Assert.Equal(1, reported[^1]);
    }

    [Fact]
    public async Task Download_WithWrongChecksum_IsRejectedAndDeleted()
    {
        byte[] msi = RandomNumberGenerator.GetBytes(1_000);
        var client = PublishUpdate(msi, Convert.ToHexString(SHA256.HashData([1, 2, 3])));

        var info = await client.GetUpdateInfoAsync();
        await Assert.ThrowsAsync<InvalidDataException>(() => client.DownloadAsync(info, null));

        Assert.False(File.Exists(Path.Combine(_directory, "ZALVOTRO.UntisTool.msi")));
    }

    public void Dispose()
    {
        _server.Close();
        Directory.Delete(_directory, recursive: true);
    }

    private sealed class SynchronousProgress(Action<double> report) : IProgress<double>
    {
        public void Report(double value) => report(value);
    }
}
