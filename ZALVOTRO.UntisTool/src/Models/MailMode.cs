/*
 * Two mail modes whose UI labels come from Display attributes.
 */
using System.ComponentModel.DataAnnotations;

namespace ZALVOTRO.UntisTool.Models;

public enum MailMode
{
    [Display(Name = "SMTP Server")]
    SMTP,
    [Display(Name = "Outlook / MAPI")]
    MAPI
}
