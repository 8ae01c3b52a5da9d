// Stand-in for the Office interop (Microsoft.Office.Interop.Outlook): the attachments of a mail item.
namespace Microsoft.Office.Interop.Outlook;

/// <summary>Die Anhänge einer Mail.</summary>
public class Attachments
{
    internal List<Attachment> Items { get; } = [];

    /// <summary>
    /// Hängt die Datei <paramref name="Source"/> an; ihr Inhalt wird wie bei Outlook sofort gelesen.
    /// <paramref name="DisplayName"/> ist der Name des Anhangs (sonst der Dateiname). Type und Position
    /// (Einbettung in RTF-Text) kennt der Stand-in nicht.
    /// </summary>
    public Attachment Add(object Source, object? Type, object? Position, object? DisplayName)
    {
        var path = (string)Source;
        var attachment = new Attachment(DisplayName as string ?? Path.GetFileName(path), File.ReadAllBytes(path));
        Items.Add(attachment);
        return attachment;
    }
}

/// <summary>Ein Anhang mit seinem Inhalt.</summary>
public class Attachment(string displayName, byte[] content)
{
    public string DisplayName { get; } = displayName;

    internal byte[] Content { get; } = content;
}
