using System.Net;

namespace SendTo.Code.Services
{
    /// <summary>
    /// Returns a <see cref="WebProxy"/> object that is configured from a settings object.
    /// </summary>
    public static class ProxyFromSettingsService
    {
        /// <summary>
        /// Gets a <see cref="WebProxy"/> according to the settings and the authentication type.
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        public static WebProxy GetProxy(ISettings settings)
        {
            WebProxy proxy;

            //ok lets first check if we should use a proxy, in the options we can
            //disable that fact
            if (settings.UseProxy)
            {
                // Automatic mode uses the system default proxy with the logged-on user's
                // credentials.
                if (settings.AutomaticProxy)
                {
                    proxy = WebProxy.GetDefaultProxy();

                    //if we enable the automatic mode we want to use the default 
                    //credentials
                    proxy.Credentials = CredentialCache.DefaultCredentials;
                }
                else
                {
                    //ok we dont want to use the default values so lets create the 
                    //proxy from scratch
                    proxy = new WebProxy(settings.ProxyHost, settings.ProxyPort);

                    // With an empty proxy user name, no credentials are set on the manual proxy.
                    if (!string.IsNullOrEmpty(settings.ProxyUsername))
                    {
                        string domain = string.Empty;

                        string username;

                        //now we have to get the credentials - if the username contains domain then
                        //we need to separate them and set it - NetworkCredential class helps us 
                        //by that - so we will create credentials from the username, password and domain
                        if (settings.ProxyUsername.Contains(@"\"))
                        {
                            domain = settings.ProxyUsername.Substring(0, settings.ProxyUsername.IndexOf(@"\"));

                            username = settings.ProxyUsername.Substring(settings.ProxyUsername.IndexOf(@"\") + 1);
                        }
                        else
                        {
                            // Without a backslash, the domain stays empty.
                            username = settings.ProxyUsername;
                        }

                        //the set the credentials to the proxy
                        proxy.Credentials = new NetworkCredential(username, settings.ProxyPassword, domain);
                    }
                }

            }
            else
            {
                proxy = new WebProxy();

                //but it still need the credentials to not prompt 
                //asking for the credentials - if we dont use a proxy in 
                //the application we can use this default ones
                proxy.Credentials = CredentialCache.DefaultCredentials;
            }

            return proxy;
        }
    }
}
