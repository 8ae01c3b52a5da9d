/*
 * Connection settings for WebUntis, with every string defaulting to empty. Only OIDC_Secret
 * carries the Crypt attribute.
 */
using System.ComponentModel.DataAnnotations;
using ZALVOTRO.Crypt;
namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models
{
    public sealed class WebUntisSettings
    {
        public string URL { get; set; } = "";
        public string TenantID { get; set; } = "";
        public string Schoolname { get; set; } = "";
        [Crypt]
        public string OIDC_Secret { get; set; } = "";
    }
}
