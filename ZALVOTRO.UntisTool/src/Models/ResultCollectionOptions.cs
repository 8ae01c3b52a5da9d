/*
 * Flag options for ResultCollection; NoDupes makes Add skip duplicates.
 */
namespace ZALVOTRO.UntisTool.Models;

[Flags]
public enum ResultCollectionOptions
{
    None = 0,
    NoDupes = 1
}
