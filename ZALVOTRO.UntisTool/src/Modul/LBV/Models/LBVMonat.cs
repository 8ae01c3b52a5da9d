/*
 * Pairs a month with its cached Abrechnung, or `null` when none exists.
 */
using ZALVOTRO.Core;

namespace ZALVOTRO.UntisTool.Modul.LBV.Models;

public sealed record LBVMonat(MonthYear Monat, Abrechnung? Abrechnung);
