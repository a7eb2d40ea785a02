using System;

namespace KDM.AccessDevice.DeviceController
{
    /// <summary>Result of reading one property: its value, or an error code.</summary>
    public class RequestResult
    {
        /// <summary>The device did not answer in time.</summary>
        public const int ERROR_TIMEOUT = 8001;

        /// <summary>There is no controller for the device's model.</summary>
        public const int ERROR_UNKNOWN_MODEL = 8002;

        /// <summary>The controller cannot read this property.</summary>
        public const int ERROR_NOT_SUPPORTED = 8003;

        /// <summary>The device answered, but without a value for the property.</summary>
        public const int ERROR_NO_VALUE = 8004;

        /// <summary>The device refused the credentials.</summary>
        public const int ERROR_AUTHENTICATION = 8005;

        private readonly object value;
        private readonly int error;

        public RequestResult(object value)
        {
            this.value = value;
        }

        private RequestResult(int error, string message)
        {
            this.error = error;
            ErrorMessage = message;
        }

        public static RequestResult Error(int error, string message) => new RequestResult(error, message);

        public string ErrorMessage { get; }

        public string StringValue => value?.ToString();

        public int? IntegerValue
        {
            get
            {
                switch (value)
                {
                    case null:
                        return null;
                    case int i:
                        return i;
                    case string s:
                        return int.TryParse(s, out int parsed) ? parsed : (int?)null;
                    default:
                        try
                        {
                            return Convert.ToInt32(value);
                        }
                        catch (Exception)
                        {
                            return null;
                        }
                }
            }
        }

        public bool isError() => error != 0;

        public bool IsSuccess() => error == 0;

        public int getError() => error;

        public object getValue() => value;
    }
}
