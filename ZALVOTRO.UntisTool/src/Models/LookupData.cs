/*
 * Bundles the lookup lists and named dictionaries into one record. Two properties are read and
 * written under JSON names with umlauts, which differ from their C# names.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace ZALVOTRO.UntisTool.Models;

public record LookupData(
    List<BilingualItem> Bilingual,
    [property: JsonPropertyName("ZulFächer")] List<ZulFaecherItem> ZulFaecher,
    List<ZulKuArtItem> ZulKuArt,
    [property: JsonPropertyName("ZulJahrgänge")] List<ZulJahrgaengeItem> ZulJahrgaenge,
    List<Gpu018Item> GPU018,
    List<Gpu012Item> GPU012,
    List<Gpu021Item> GPU021,
    Dictionary<string, IDictionary> Dictionaries
);
