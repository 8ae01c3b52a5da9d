/*
 * Record pairing a name with a list view model type.
 */
using System;

namespace ZALVOTRO.UntisTool.Models;

public sealed record MappingBereich(string Name, Type ListViewModelType)
{
    
}
