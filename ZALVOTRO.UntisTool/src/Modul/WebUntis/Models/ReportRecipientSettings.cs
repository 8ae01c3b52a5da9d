namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models
{
    public class ReportRecipientSettings
    {
        public string? StudentEmail { get; set; }
        public List<string> LegalGuardianEmails { get; set; } = new();
        public List<string> TeacherEmails { get; set; } = new();
        public List<string> CompanyEmails { get; set; } = new();

        /// <summary>
        /// Every recipient starts at Keine, so no one is notified unless a level is set.
        /// </summary>
        public NotificationLevel StudentNotification { get; set; } = NotificationLevel.Keine;
        public NotificationLevel LegalGuardianNotification { get; set; } = NotificationLevel.Keine;
        public NotificationLevel TeacherNotification { get; set; } = NotificationLevel.Keine;
        public NotificationLevel CompanyNotification { get; set; } = NotificationLevel.Keine;
    }
}
