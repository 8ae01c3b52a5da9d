/*
 * Declares a member-less attribute for properties; only its presence carries meaning.
 */
namespace ZALVOTRO.Crypt;

[AttributeUsage(AttributeTargets.Property)]
public sealed class CryptAttribute : Attribute
{
}
