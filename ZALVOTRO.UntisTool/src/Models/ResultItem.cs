/*
 * Result message with a severity; ToString prefixes the message with a German label for its type.
 */
namespace ZALVOTRO.UntisTool.Models;

public sealed record ResultItem(ResultType Type, string Message)
{
    public override string ToString()
    {
        // Values without a German label fall back to the enum member name.
        var typeStr = this.Type switch
        {
            ResultType.Info => "Info",
            ResultType.Warning => "Warnung",
            ResultType.Error => "Fehler",
            ResultType.Fatal => "Fataler Fehler",
            _ => this.Type.ToString()
        };
        return $"{typeStr}: {this.Message}";
    }
}
