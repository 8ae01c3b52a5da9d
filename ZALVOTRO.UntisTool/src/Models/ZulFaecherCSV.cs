/*
 * Record types for rows of three listings: bilingual subjects, school forms and permitted subjects
 * per school form. Each row carries an optional timestamp of its last change.
 */
using System;
using ZALVOTRO.Core;

namespace ZALVOTRO.UntisTool.Models;

public record BilingualItem(
    string SF,
    string Fach,
    string Beschreibung,
    DateTime? Geaendert);

public record SchulformenItem(
    string Schulform,
    string SF,
    string Bezeichnung,
    string Flag,
    DateTime? Geaendert);

public record ZulFaecherItem(
    string Schulform,
    string FSP,
    string BG,
    string Fach,
    string Bezeichnung,
    short? KZ_Bereich,
    string Flag,
    byte? Sortierung,
    byte? Sortierung2,
    DateTime? Geaendert);
