/*
 * Import settings set only at creation: error mode, an optional logger, and an error limit of 500
 * unless set otherwise; Default is one shared instance.
 */
using Microsoft.Extensions.Logging;
using ZALVOTRO.School.Untis;

namespace ZALVOTRO.School.Untis.Importing;

public sealed class UntisImportOptions
{
    public static UntisImportOptions Default { get; } = new();

    public UntisImportErrorMode ErrorMode { get; init; }
    public int MaxErrors { get; init; } = 500;
    public ILogger? Logger { get; init; }
}
