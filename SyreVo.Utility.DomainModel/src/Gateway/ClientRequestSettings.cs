/*
 * Bundles what a client needs per request: the device REST URL, an access token request, and a
 * callback taking a string for token updates.
 */
using System;
using SyreVo.Utility.DomainModel.AccessToken;

namespace SyreVo.Utility.DomainModel.Gateway
{
    public class ClientRequestSettings
    {
        public string DeviceRestUrl { get; set; }
        public Action<string> UpdateAccessTokenCallback { get; set; }
        public AccessTokenRequest AccessTokenRequest { get; set; }
    }
}
