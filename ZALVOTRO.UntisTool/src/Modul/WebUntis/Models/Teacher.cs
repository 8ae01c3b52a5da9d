namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models
{
    /// <summary>
    /// Teacher contact data. ToString shows the short name, and all three values are required by
    /// the constructor.
    /// </summary>
    public class Teacher
    {
        public override string ToString() => ShortName; 

        /// <summary>
        /// Vollständiger Name der Lehrkraft.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Kurzname der Lehrkraft.
        /// </summary>
        public string ShortName { get; set; }

        /// <summary>
        /// E-Mail-Adresse der Lehrkraft.
        /// </summary>
        public string EMail { get; set; }

        public Teacher(
            string name,
            string shortname,
            string eMail)
        {
            Name = name;
            ShortName = shortname;
            EMail = eMail;
        }
    }
}
