using ZALVOTRO.UI.Contracts.Services;

namespace ZALVOTRO.Tests.UI;

public class ApplicationServiceTests
{
    /// <summary>Test double answering like 014's ApplicationService (base directory with trailing separator).</summary>
    private sealed class TestApplicationService : IApplicationService
    {
        public void Shutdown(int exitCode = 0) => throw new InvalidOperationException("Nicht erwartet.");

        public string GetBaseDirectory() => AppContext.BaseDirectory;
    }

    [Fact]
    public void GetApplicationFile_PointsBesideTheProgram()
    {
        // LookupService finds ZALVOTRO_Untis_Tool.json this way; the file is copied to the output folder.
        IApplicationService service = new TestApplicationService();

        Assert.Equal(Path.Combine(AppContext.BaseDirectory, "ZALVOTRO_Untis_Tool.json"), service.GetApplicationFile("ZALVOTRO_Untis_Tool.json"));
    }
}
