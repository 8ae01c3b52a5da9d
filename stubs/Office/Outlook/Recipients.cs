// Stand-in for the Office interop (Microsoft.Office.Interop.Outlook): the recipients of a mail item.
namespace Microsoft.Office.Interop.Outlook;

/// <summary>Die Empfänger einer Mail.</summary>
public class Recipients
{
    internal List<Recipient> Items { get; } = [];

    /// <summary>Fügt einen Empfänger (Adresse oder "Name &lt;Adresse&gt;") als An-Empfänger hinzu.</summary>
    public Recipient Add(string Name)
    {
        var recipient = new Recipient(Name);
        Items.Add(recipient);
        return recipient;
    }
}

/// <summary>Ein Empfänger; <see cref="Type"/> ist ein <see cref="OlMailRecipientType"/>-Wert.</summary>
public class Recipient(string name)
{
    public string Name { get; } = name;

    public int Type { get; set; } = (int)OlMailRecipientType.olTo;
}
