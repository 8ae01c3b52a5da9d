/*
 * Keeps one client ID and one interface password and copies them into each connection it creates;
 * the caller supplies each school's URL, tenant, name and client secret.
 */
namespace ZALVOTRO.School.WebUntis.Platform
{
    public class PlatformService
    {
        private string clientID;
        private string interfacePassword;

        public PlatformService(string clientID, string interfacePassword)
        {
            this.clientID = clientID;
            this.interfacePassword = interfacePassword;
        }

        /// <summary>
        /// The API address is the school's WebUntis URL; the school-specific values come from the arguments.
        /// </summary>
        public PlatformConnection CreateConnection(
            Uri webUntisURL,
            string tenantID,
            string schoolName,
            string clientSecret)
        {
            // The same URI is given to APIURL and WebUntisURL, so PlatformContext sends both the
            // token request and later calls to the school's server instead of the default host.
            var connection = new PlatformConnection()
            {
                APIURL = webUntisURL,
                InterfacePassword = interfacePassword,
                ClientID = clientID,
                WebUntisURL = webUntisURL,
                ClientSecret = clientSecret,
                SchoolName = schoolName,
                TenantID = tenantID,
            };

            return connection;
        }
    }
}
