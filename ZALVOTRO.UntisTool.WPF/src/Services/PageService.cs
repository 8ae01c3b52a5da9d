/*
 * Pairs each ViewModel type with the Page type shown for it by calling the inherited Configure in
 * the constructor, so all pairings exist as soon as the service is built and the service provider
 * is handed on to the base class. Module view models such as ASDViewModel or WebUntisViewModel get
 * their own page, while the list view models of the mapping screens and of the ASD, LBV and
 * UntStat modules are all sent to the one shared DataGridPage. Adding a ViewModel means adding a
 * Configure call here for its page.
 */
using ZALVOTRO.UI.Services.Navigation;
using ZALVOTRO.UntisTool.Modul.ASD.ViewModels;
using ZALVOTRO.UntisTool.Modul.LBV.ViewModels;
using ZALVOTRO.UntisTool.Modul.SchILD.ViewModels;
using ZALVOTRO.UntisTool.Modul.Support.ViewModels;
using ZALVOTRO.UntisTool.Modul.Untis.ViewModels;
using ZALVOTRO.UntisTool.Modul.UntStat.ViewModels;
using ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels;
using ZALVOTRO.UntisTool.ViewModels;
using ZALVOTRO.UntisTool.WPF.Modul.ASD.Views;
using ZALVOTRO.UntisTool.WPF.Modul.LBV.Views;
using ZALVOTRO.UntisTool.WPF.Modul.SchILD.Views;
using ZALVOTRO.UntisTool.WPF.Modul.Support.Views;
using ZALVOTRO.UntisTool.WPF.Modul.Untis.Views;
using ZALVOTRO.UntisTool.WPF.Modul.UntStat.Views;
using ZALVOTRO.UntisTool.WPF.Modul.WebUntis.Views;
using ZALVOTRO.UntisTool.WPF.Views;

using System.Windows.Controls;

namespace ZALVOTRO.UntisTool.WPF.Services;

/// <summary>
/// Der PageService, er sorgt für die Zuweisung von Pages zu ViewModels
/// </summary>
internal class PageService : PageService<Page>
{
    /// <summary>
    /// Each ViewModel maps to exactly one Page type; many list ViewModels share DataGridPage.
    /// </summary>
    public PageService(IServiceProvider serviceProvider) : base(serviceProvider)
    {
        //Mapping
        Configure<MappingViewModel, MappingPage>();
        // Every view model configured with DataGridPage here and in the module blocks below uses
        // that same page, so a change to DataGridPage changes all of these screens at once.
        Configure<KlassenMappingListViewModel, DataGridPage>();
        Configure<DataGridViewModel, DataGridPage>();
        Configure<AbsenzgründeMappingListViewModel, DataGridPage>();
        Configure<AnrechnungsgründeMapplingListViewModel, DataGridPage>();
        Configure<FächerMappingListViewModel, DataGridPage>();
        Configure<KlausurenMappingListViewModel, DataGridPage>();
        Configure<LehrkräfteMappingListViewModel, DataGridPage>();
        Configure<RäumeMappingListViewModel, DataGridPage>();
        //Modul ASD
        Configure<ASDViewModel, ASDPage>();
        // The ASD list view models go to DataGridPage, while ASDViewModel above has its own
        // ASDPage.
        Configure<ASDAnrechnungsgründeMapplingListViewModel, DataGridPage>();
        Configure<ASDKlassenMappingListViewModel, DataGridPage>();
        Configure<ASDFächerMappingListViewModel, DataGridPage>();
        Configure<ASDLehrkräfteMappingListViewModel, DataGridPage>();
        Configure<ASDUVDListViewModel, DataGridPage>();
        Configure<ASDLehrerTxtListViewModel, DataGridPage>();
        //Modul LBV
        Configure<LBVViewModel, LBVPage>();
        // LBV follows the same pattern: LBVViewModel has its own page and its list view models
        // reuse DataGridPage.
        Configure<LBVFächerMappingListViewModel, DataGridPage>();
        Configure<LBVLehrkräfteMappingListViewModel, DataGridPage>();
        Configure<LBVKlausurenMappingListViewModel, DataGridPage>();
        //Modul UntStat
        Configure<UntStatViewModel, UntStatPage>();
        Configure<UntStatKlassenMappingListViewModel, DataGridPage>();
        Configure<UntStatLehrkräfteMappingListViewModel, DataGridPage>();
        Configure<UntStatFächerMappingListViewModel, DataGridPage>();
        Configure<UntStatRäumeMappingListViewModel, DataGridPage>();
        Configure<UntStatAbsenzgründeMappingListViewModel, DataGridPage>();
        //Modul SchILD
        Configure<SchILDViewModel, SchILDPage>();
        //Modul WebUntis
        Configure<WebUntisViewModel, WebUntisPage>();
        // WebUntis uses a separate page for each view model and none of them uses DataGridPage;
        // WebUntisRuleEnginePage is the page whose code-behind opens a button's context menu on a
        // normal click.
        Configure<WebUntisReportsViewModel, WebUntisReportsPage>();
        Configure<WebUntisRuleEngineViewModel, WebUntisRuleEnginePage>();
        Configure<WebUntisStudentViewModel, WebUntisStudentPage>();
        //Modul Support
        Configure<SupportViewModel, SupportPage>();
        //Modul Untis
        Configure<UntisViewModel, UntisPage>();
    }
}
