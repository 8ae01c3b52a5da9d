using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace ZALVOTRO.Contact;

/// <summary>
/// Enumeration of Genders
/// </summary>
[TypeConverter(typeof(GenderConverter))]
public enum Gender
{
    /// <summary>
    /// Male.
    /// </summary>
    [Display(Name = "männlich")]
    Male,
    /// <summary>
    /// Female.
    /// </summary>
    [Display(Name = "weiblich")]
    Female,
    /// <summary>
    /// Diverse.
    /// </summary>
    [Display(Name = "diverse")]
    Diverse,
    /// <summary>
    /// Unknown.
    /// </summary>
    [Display(Name = "ohne Angabe")]
    notSpecified
}
