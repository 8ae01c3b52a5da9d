// Stand-in for the Office interop (Microsoft.Office.Interop.Outlook): no Outlook process; mails are saved as .eml files (see MailItem).
namespace Microsoft.Office.Interop.Outlook;

/// <summary>Die Outlook-Anwendung.</summary>
public class Application
{
    /// <summary>Legt ein neues Element an (als object wie bei Outlook).</summary>
    public object CreateItem(OlItemType ItemType) => ItemType switch
    {
        OlItemType.olMailItem => new MailItem(),
        _ => throw new ArgumentOutOfRangeException(nameof(ItemType)),
    };
}
