/*
 * Bundles an authentication type with a username and password, stored as given, for use by REST
 * requests.
 */
using System;

namespace Altetia.NetworkREST
{
    public class RESTAuthenticationVO
    {
        public RESTAuthenticationType Type;
        public string Username;
        public string Password;

        public RESTAuthenticationVO(RESTAuthenticationType _type, string _username, string _password)
        {
            Type = _type;
            Username = _username;
            Password = _password;
        }
    }
}
