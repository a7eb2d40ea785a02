/*
 * Proxy settings exchanged under the data contract, plus a derived Uri that is built only when
 * both a non-blank host and a port are present.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;


namespace SyreVo.Utility.DomainModel.GWSetup
{
    [DataContract(Name = "proxy")]
    public class ProxyInformation       
    {
        [DataMember(Name = "host")]
        public string Host
        {
            get;
            set;
        }

        [DataMember(Name = "username")]
        public string UserName
        {
            get;
            set;
        }

        [DataMember(Name = "password")]
        public string Password
        {
            get;
            set;
        }

        [DataMember(Name = "port")]
        public int? Port
        {
            get;
            set;
        }


        /// <summary>
        /// DefaultValue only records false as metadata and doesn't assign the property, which
        /// starts false anyway as a bool.
        /// </summary>
        [DefaultValue(false)]
        [DataMember(Name = "setNewPassword")]
        public bool setNewPassword { get; set; }

        /// <summary>
        /// Not a data member, so it stays out of the contract. UriBuilder defaults to the http
        /// scheme: host h with port 8080 gives an http URI for h on port 8080, without the user
        /// name or password. A port outside -1..65535 makes UriBuilder throw.
        /// </summary>
        public Uri Uri
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.Host))
                {
                    return null;
                }

                if (!this.Port.HasValue)
                {
                    return null;
                }

                return new UriBuilder()
                {
                    Host = this.Host,
                    Port = this.Port.Value
                }.Uri;
            }
        }
    }
}
