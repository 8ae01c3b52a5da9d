/*
 * Tests StorageService, which keeps named user-data entries in one JSON file. GetOrCreate hands
 * out typed objects by key, Save writes them, and Load reads them back and raises Loaded. Four
 * instances on the same file show that an entry not requested in a run survives that run's save,
 * that keys match regardless of case, and that Remove drops an entry. A second test loads a file
 * that is not valid JSON.
 */
using System.Text.Json.Serialization.Metadata;
using Microsoft.Extensions.Logging.Abstractions;
using ZALVOTRO.Extensions.Storage;

namespace ZALVOTRO.Tests.Extensions;

public class StorageServiceTests
{
    public class LastFiles
    {
        public List<string> Files { get; set; } = [];
    }

    public class Mapping
    {
        public Dictionary<string, string> Fächer { get; set; } = [];
        public DateOnly? Stand { get; set; }
    }

    /// <summary>
    /// Always returns the same given path; it is where the service reads and writes its file.
    /// </summary>
    private sealed class PathProvider(string path) : IStoragePathProvider
    {
        public string GetFilePath() => path;
    }

    private static StorageService Create(string path) =>
        // As ZALVOTRO.UntisTool App: a path provider, and a resolver set before the first Load.
        new(new PathProvider(path), NullLogger<StorageService>.Instance) { DefaultJsonTypeInfoResolver = new DefaultJsonTypeInfoResolver() };

    [Fact]
    public void UserData_RoundTrip_KeepsUnrequestedEntries()
    {
        var folder = Directory.CreateTempSubdirectory("zalvotro-storage").FullName;
        // The data subfolder does not exist yet, so the first Save has to create it for the later
        // loads to find the file.
        var path = Path.Combine(folder, "data", "userdata.json");

        var first = Create(path);
        first.Load();
        // The list is filled on the returned object with no call to store it back, so GetOrCreate
        // must return the instance that Save serializes.
        first.GetOrCreate<LastFiles>("LastFiles").Files.Add("/plan/schule.gpn");
        var mapping = first.GetOrCreate<Mapping>("Mapping");
        mapping.Fächer["D"] = "Deutsch";
        mapping.Stand = new DateOnly(2026, 8, 1);
        first.Save();

        // Second start: only the mapping is requested; the recent files must survive the next save.
        var second = Create(path);
        var loaded = 0;
        second.Loaded += (_, _) => loaded++;
        second.Load();
        // Loading a readable file raises Loaded exactly once.
        Assert.Equal(1, loaded);
        // The lowercase key finds the entry saved as Mapping, and the DateOnly? value comes back
        // intact.
        var again = second.GetOrCreate<Mapping>("mapping");
        Assert.Equal("Deutsch", again.Fächer["D"]);
        Assert.Equal(new DateOnly(2026, 8, 1), again.Stand);
        // Asking again with the other casing returns the same instance, not a second copy.
        Assert.Same(again, second.GetOrCreate<Mapping>("Mapping"));
        // LastFiles was never requested in this run but must still be written out.
        second.Save();

        var third = Create(path);
        third.Load();
        Assert.Equal(["/plan/schule.gpn"], third.GetOrCreate<LastFiles>("LastFiles").Files);
        Assert.True(third.Remove("Mapping"));
        third.Save();

        var fourth = Create(path);
        fourth.Load();
        // After the removal, GetOrCreate builds a new, empty object.
        Assert.Empty(fourth.GetOrCreate<Mapping>("Mapping").Fächer);

        Directory.Delete(folder, recursive: true);
    }

    [Fact]
    public void BrokenFile_LoadsEmpty_WithoutLoadedEvent()
    {
        var folder = Directory.CreateTempSubdirectory("zalvotro-storage").FullName;
        var path = Path.Combine(folder, "userdata.json");
        File.WriteAllText(path, "{ kein json");

        var storage = Create(path);
        var loaded = false;
        storage.Loaded += (_, _) => loaded = true;
        storage.Load();

        // The broken file raises no Loaded event and causes no exception, and the store starts
        // empty.
        Assert.False(loaded);
        Assert.Empty(storage.GetOrCreate<LastFiles>("LastFiles").Files);
        Directory.Delete(folder, recursive: true);
    }
}
