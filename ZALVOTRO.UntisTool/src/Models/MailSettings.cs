/*
 * Observable mail configuration holding the chosen sending mode, the sender name and address, and
 * one settings object each for SMTP and MAPI.
 */
using System.ComponentModel;
using System.Text.Json.Serialization;

using ZALVOTRO.Net.Mail.SMTP;
using ZALVOTRO.Office.Outlook;

namespace ZALVOTRO.UntisTool.Models;

using CommunityToolkit.Mvvm.ComponentModel;

public sealed class MailSettings : ObservableObject
{
    [DefaultValue(MailMode.SMTP)]
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public MailMode MailMode { get; set; }
    public string FromName { get; set; } = "";
    public string From { get; set; } = "";
    public SMTPSettings SMTP { get; set; } = new();
    public MAPISettings MAPI { get; set; } = new();

}
