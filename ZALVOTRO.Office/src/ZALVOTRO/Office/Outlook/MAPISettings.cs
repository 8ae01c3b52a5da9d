/*
 * Holds one ShowMail flag, false unless set; DefaultValue only documents that.
 */
using System.ComponentModel;
using System.Net.Mail;
namespace ZALVOTRO.Office.Outlook;
public class MAPISettings
{
    [DefaultValue(false)]
    public bool ShowMail { get; set; }
}
