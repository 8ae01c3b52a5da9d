/*
 * Serves an update description and an installer from a local HTTP server and checks two paths
 * against it: the update client on its own (description, download, SHA-256 check), and the manual
 * update check of the shared host, which shows the update dialog and starts the installer.
 * `UpdateServer` keeps the published files in memory, keyed by URL path. `Publish` must run before
 * any client request, because it fills that table and builds the client that points at it. Each
 * test class creates its own server and disposes it, which also deletes the download folder.
 */
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using ZALVOTRO.UntisTool.Contracts.Services;
using ZALVOTRO.UntisTool.Services.Update;
using ZALVOTRO.UntisTool.ViewModels;

namespace ZALVOTRO.Tests.Host;

/// <summary>
/// A static file server on 127.0.0.1 (free port) publishing an update file and its MSI.
/// </summary>
public sealed class UpdateServer : IDisposable
{
    private readonly LocalHttpServer _http;
    /// <summary>
    /// Keys are absolute URL paths with a leading slash, so they compare directly with
    /// `Request.Url.AbsolutePath`; `Publish` fills them, and a second call replaces the earlier
    /// files.
    /// </summary>
    private readonly Dictionary<string, byte[]> _files = [];

    public UpdateServer()
    {
        _http = new LocalHttpServer(AnswerAsync);
    }

    public string BaseUrl => _http.Url;

    /// <summary>
    /// A fresh temp folder per server; the client saves into it, so the tests look for the
    /// installer there, and `Dispose` deletes it with everything downloaded.
    /// </summary>
    public string DownloadDirectory { get; } = Directory.CreateTempSubdirectory("update").FullName;

    /// <summary>Publishes the MSI with the given checksum and returns a client for the server.</summary>
    public UpdateClient Publish(string version, byte[] msi, string checksum)
    {
        _files["/ZALVOTRO.UntisTool.msi"] = msi;
        // The description's URL points back at this server, so the download is answered from the
        // same table; the checksum is written exactly as given, which lets a test publish a wrong
        // one.
        _files["/update.xml"] = Encoding.UTF8.GetBytes($"""
            <?xml version="1.0" encoding="utf-8"?>
            <item>
              <version>{version}</version>
              <url>{BaseUrl}ZALVOTRO.UntisTool.msi</url>
              <checksum algorithm="SHA256">{checksum}</checksum>
              <mandatory>false</mandatory>
            </item>
            """);
        var options = new UpdateOptions
        {
            UpdateUrl = new Uri(BaseUrl + "update.xml"),
            RegistryKeyPath = "SOFTWARE\\Policies\\ZALVOTRO\\ZALVOTRO_Untis_Tool",
            DownloadDirectory = DownloadDirectory,
        };
        return new UpdateClient(options, UpdateClient.CreateHttpClient());
    }

    private async Task AnswerAsync(HttpListenerContext context)
    {
        // Only the path is looked up, not the query; any other path gets 404 with an empty body.
        if (_files.TryGetValue(context.Request.Url!.AbsolutePath, out var content))
        {
            context.Response.ContentLength64 = content.Length;
            await context.Response.OutputStream.WriteAsync(content);
        }
        else
        {
            context.Response.StatusCode = 404;
        }
    }

    public void Dispose()
    {
        _http.Dispose();
        Directory.Delete(DownloadDirectory, recursive: true);
    }
}

/// <summary>The update client: update file, MSI download and its SHA-256 check.</summary>
public sealed class UpdateClientTests : IDisposable
{
    private readonly UpdateServer _server = new();

    [Fact]
    public async Task Download_WithMatchingChecksum_SavesTheInstaller()
    {
        // Random bytes make it impossible for a wrong file to match by accident.
        byte[] msi = RandomNumberGenerator.GetBytes(200_000);
        // Lowercase hex here, uppercase in the service tests: both letter cases are expected to be
        // accepted.
        var client = _server.Publish("2026.2.0", msi, Convert.ToHexString(SHA256.HashData(msi)).ToLowerInvariant());
        var reported = new List<double>();

        var info = await client.GetUpdateInfoAsync();
        // A plain `Progress<T>` posts its reports asynchronously, so the last one could arrive
        // after the assertions; `SynchronousProgress` adds each value at once.
        string path = await client.DownloadAsync(info, new SynchronousProgress(reported.Add));

        Assert.Equal(new Version(2026, 2, 0), info.Version);
        Assert.Equal(Path.Combine(_server.DownloadDirectory, "ZALVOTRO.UntisTool.msi"), path);
        Assert.Equal(msi, File.ReadAllBytes(path));
        // Progress is reported as a fraction, and the last report is 1 once the download is
        // complete.
        Assert.Equal(1, reported[^1]);
    }

    [Fact]
    public async Task Download_WithWrongChecksum_IsRejectedAndDeleted()
    {
        byte[] msi = RandomNumberGenerator.GetBytes(1_000);
        // The hash of the bytes 1, 2, 3 never equals the hash of the random installer, so the
        // check must fail.
        var client = _server.Publish("2026.2.0", msi, Convert.ToHexString(SHA256.HashData([1, 2, 3])));

        var info = await client.GetUpdateInfoAsync();
        await Assert.ThrowsAsync<InvalidDataException>(() => client.DownloadAsync(info, null));

        // A rejected download must not leave the file behind.
        Assert.False(File.Exists(Path.Combine(_server.DownloadDirectory, "ZALVOTRO.UntisTool.msi")));
    }

    public void Dispose() => _server.Dispose();

    private sealed class SynchronousProgress(Action<double> report) : IProgress<double>
    {
        public void Report(double value) => report(value);
    }
}

/// <summary>
/// The manual update check of the program: a newer version is shown in the update dialog and
/// installed from it; for the same version the user hears there is none.
/// </summary>
[Collection(HostCollection.Name)]
public sealed class UpdateServiceTests : IDisposable
{
    private readonly UpdateServer _server = new();
    private readonly byte[] _msi = RandomNumberGenerator.GetBytes(10_000);

    /// <summary>
    /// `ActivatorUtilities` takes the client and the environment as given and resolves the
    /// remaining constructor arguments from the host's container.
    /// </summary>
    private IUpdateService CreateService(UpdateEnvironmentDouble environment)
        => ActivatorUtilities.CreateInstance<MsiUpdateService>(TestHost.Services,
            _server.Publish("2026.2.0", _msi, Convert.ToHexString(SHA256.HashData(_msi))), environment);

    [Fact]
    public async Task NewerVersion_IsInstalledFromTheDialog()
    {
        var environment = new UpdateEnvironmentDouble { InstalledVersion = new Version(2026, 1, 0) };
        // Asynchronous continuations keep the awaiting test from running inline inside `SetResult`
        // while the dialog handler is still on the stack.
        var shown = new TaskCompletionSource<UpdateViewModel>(TaskCreationOptions.RunContinuationsAsynchronously);
        // The host is shared, so an exit code left by an earlier test is cleared first; 0 at the
        // end shows that `Shutdown(0)` followed the installer start.
        TestHost.Application.ExitCode = null;
        TestHost.ViewDialog.OnShow = dialog =>
        {
            var update = (UpdateViewModel)dialog;
            // The user clicks "Installieren".
            update.InstallCommand.ExecuteAsync(null).GetAwaiter().GetResult();
            shown.SetResult(update);
            return true;
        };

        // The check is started without being awaited, so the test waits for the dialog, for at
        // most 30 seconds.
        CreateService(environment).CheckForUpdatesManual();
        var viewModel = await shown.Task.WaitAsync(TimeSpan.FromSeconds(30));

        Assert.Equal("2026.2.0", viewModel.NewVersion);
        Assert.Equal(UpdateInstallMode.Direct, viewModel.InstallMode);
        Assert.Null(viewModel.Fehler);
        Assert.Equal(_msi, File.ReadAllBytes(environment.Installer!));
        Assert.Equal(0, TestHost.Application.ExitCode);
    }

    [Fact]
    public async Task SameVersion_TellsThereIsNoUpdate()
    {
        var environment = new UpdateEnvironmentDouble { InstalledVersion = new Version(2026, 2, 0) };
        // The message list is shared by all host tests, so only entries after `before` count; the
        // loop polls every 20 ms until one appears or 30 seconds pass.
        int before = TestHost.MessageBox.Informations.Count;

        CreateService(environment).CheckForUpdatesManual();
        var timeout = DateTime.UtcNow.AddSeconds(30);
        while (TestHost.MessageBox.Informations.Count == before && DateTime.UtcNow < timeout)
            await Task.Delay(20);

        Assert.Equal("Es gibt kein Update. Bitte versuchen Sie es später noch einmal.", TestHost.MessageBox.Informations[before]);
        Assert.Null(environment.Installer);
    }

    public void Dispose()
    {
        // Restores the default answer so later host tests do not run this test's handler.
        TestHost.ViewDialog.OnShow = _ => true;
        _server.Dispose();
    }

    /// <summary>The Windows side of the update: an administrator on a workstation; the installer start is noted.</summary>
    private sealed class UpdateEnvironmentDouble : IUpdateEnvironment
    {
        /// <summary>
        /// 0.0 is older than any published version.
        /// </summary>
        public Version InstalledVersion { get; init; } = new(0, 0);
        public bool IsAdministrator => true;
        public bool IsTerminalServer => false;
        public bool IsUpdateDisabledByPolicy => false;
        public string? Installer { get; private set; }

        /// <summary>
        /// Notes the path and reports success without starting anything.
        /// </summary>
        public bool StartInstaller(string msiPath)
        {
            Installer = msiPath;
            return true;
        }

        public void OpenUrl(Uri url) { }
    }
}
