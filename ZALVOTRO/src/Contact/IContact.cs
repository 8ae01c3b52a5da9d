/*
 * Contact data whose four properties are all nullable and settable.
 */
namespace ZALVOTRO.Contact;

public interface IContact
{
    string? Forename { get; set; }
    string? Lastname { get; set; }
    Gender? Gender { get; set; }
    DateOnly? Birthday { get; set; }
}
