/*
 * Describes a fixed HTTP proxy for IWebProxy consumers: every destination resolves to the one
 * proxy URI given to the constructor, and no host is bypassed. Two instances are equal when their
 * proxy URI, username and password match. The hash code is computed once from the same three
 * values and then cached. The Credentials property is kept separately and plays no part in
 * equality.
 */
using Microsoft.Extensions.Logging;

using System;
using System.Net;

namespace SyreVo.Utility.Communication.Proxy
{
    public class GWProxy : IWebProxy, IEquatable<GWProxy>
    {
        private readonly Uri proxyUri;
        private readonly string username;
        private readonly string password;
        private ICredentials iCredentials;
        /// <summary>
        /// Null until GetHashCode first runs; this is valid because the three values it hashes are
        /// readonly.
        /// </summary>
        private int? cachedHashCode;

        public GWProxy(Uri proxyUri, string username, string password)
        {
            this.proxyUri = proxyUri;
            this.username = username;
            this.password = password;
        }


        public ICredentials Credentials
        {
            get
            {
                return this.iCredentials;
            }

            set
            {
                if (this.iCredentials != value)
                {
                    this.iCredentials = value;
                }
            }
        }


        public Uri GetProxy(Uri destination)
        {
            // The destination is ignored, so all requests go to the same proxy.
            return proxyUri;
        }

        public bool IsBypassed(Uri host)
        {
            return false;
        }

        public bool Equals(GWProxy proxy)
        {
            // Compares AbsoluteUri strings rather than Uri objects, so URIs with identical
            // absolute text compare equal.
            return proxy != null && proxy.proxyUri.AbsoluteUri == proxyUri.AbsoluteUri && proxy.username == username && proxy.password == password;
        }

        public override bool Equals(object obj)
        {
            var otherProxy = obj as GWProxy;

            // The as-cast gives null for other types, so those compare unequal.
            return otherProxy != null && Equals(otherProxy);
        }

        public override int GetHashCode()
        {
            if (!cachedHashCode.HasValue)
            {
                cachedHashCode = (proxyUri.AbsoluteUri + "|" + username + "|" + password).GetHashCode();
            }

            return cachedHashCode.GetValueOrDefault();
        }
    }

}
