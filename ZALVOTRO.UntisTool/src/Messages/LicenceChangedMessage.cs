/*
 * Message carrying one Licence, set by the primary constructor and exposed read-only.
 */
using ZALVOTRO.Crypt;

namespace ZALVOTRO.UntisTool.Messages;

public sealed class LicenceChangedMessage(Licence licence)
{
    public Licence Licence { get; } = licence;
}
