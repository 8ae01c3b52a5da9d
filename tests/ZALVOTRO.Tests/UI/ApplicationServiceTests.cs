using ZALVOTRO.Tests.Host;
using ZALVOTRO.UI.Contracts.Services;

namespace ZALVOTRO.Tests.UI;

public class ApplicationServiceTests
{
    [Fact]
    public void GetApplicationFile_PointsBesideTheProgram()
    {
        // LookupService finds ZALVOTRO_Untis_Tool.json this way; the file is copied to the output folder.
        // The double answers like ZALVOTRO.UI.Windows's ApplicationService (base directory with trailing separator).
        IApplicationService service = new ApplicationDouble();

        Assert.Equal(Path.Combine(AppContext.BaseDirectory, "ZALVOTRO_Untis_Tool.json"), service.GetApplicationFile("ZALVOTRO_Untis_Tool.json"));
    }
}
