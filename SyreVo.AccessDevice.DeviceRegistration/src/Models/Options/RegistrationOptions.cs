namespace SyreVo.AccessDevice.DeviceRegistration.Models.Options
{
    /// <summary>
    /// 登録クレデンシャル。
    /// </summary>
    public class RegistrationCredentials
    {
        /// <summary>
        /// ユーザ名。
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// パスワード。
        /// </summary>
        public string Password { get; set; }
    }

    /// <summary>
    /// 登録オプション。
    /// </summary>
    public class RegistrationOptions
    {
        /// <summary>
        /// サーバURL。
        /// </summary>
        public string ServerUrl { get; set; }

        /// <summary>
        /// アクセスコード。
        /// </summary>
        public string AccessCode { get; set; }

        /// <summary>
        /// 説明。
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// クレデンシャル。
        /// </summary>
        public RegistrationCredentials Credentials { get; set; }

        /// <summary>
        /// プロキシ。
        /// </summary>
        public RegistrationProxy Proxy { get; set; }

        public override string ToString()
        {
            return ServerUrl;
        }
    }
}
