/*
 * Delivers analytics records to the Google Analytics collection endpoint. The injected converter
 * turns a record into events. Each event is posted as a URL-encoded form body made of four fixed
 * fields plus the event's category, action, and optional label and value. The request uses the
 * stored proxy when one is configured and goes direct otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using OBROVIK.Analytics.DataModel;
using OBROVIK.Analytics.DataSender.Senders.Abstract;
using OBROVIK.Analytics.DataSender.Senders.GoogleAnalytics.Converters.Abstract;
using OBROVIK.Analytics.DataSender.Senders.GoogleAnalytics.Models;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Common.Security.Abstract;
using OBROVIK.Utility.DomainModel.SystemConfiguration;

namespace OBROVIK.Analytics.DataSender.Senders.GoogleAnalytics
{
    public class GoogleAnalyticsDataSender : BaseDataSender
    {
        private const string GA_Server = "http://www.google-analytics.com/collect";
        private static IEncryption encryptor = EncryptWithRijndaelAlgorithm.Instance;

        /// <summary>
        /// This sender owns the analytics bit of a record's affinity mask.
        /// </summary>
        public override SenderAffinityMask AffinityMask
        {
            get
            {
                return SenderAffinityMask.GoogleAnalytics;
            }
        }

        /// <summary>
        /// Form-field names of the posted body, used as dictionary keys when it is built.
        /// </summary>
        private const string GA_ProtocolVersion = "v";
        private const string GA_TrackingID = "tid";
        private const string GA_SessionID = "cid";
        private const string GA_RecordType = "t";
        private const string GA_EventCategory = "ec";
        private const string GA_EventAction = "ea";
        private const string GA_EventLabel = "el";
        private const string GA_EventValue = "ev";

        private string _trackingId;
        private string _uniqueObrovikServerId;
        private IDataModelConverter _dataModelConverter;
        private ISystemDataAccess _sysDataAccess;

        public GoogleAnalyticsDataSender(string uniqueObrovikServerId, string obrovikTrackingId, IDataModelConverter dataModelConverter, ISystemDataAccess sysDataAccess)
        {
            if (string.IsNullOrWhiteSpace(uniqueObrovikServerId))
            {
                throw new ArgumentException("Server ID should be unique and not empty", nameof(uniqueObrovikServerId));
            }
            if (string.IsNullOrWhiteSpace(obrovikTrackingId))
            {
                throw new ArgumentException("Obrovik tracking id should be not empty", nameof(obrovikTrackingId));
            }
            if (dataModelConverter == null)
            {
                throw new ArgumentNullException(nameof(dataModelConverter));
            }
            if (sysDataAccess == null)
            {
                throw new ArgumentNullException(nameof(sysDataAccess));
            }

            _uniqueObrovikServerId = uniqueObrovikServerId;
            _trackingId = obrovikTrackingId;
            _dataModelConverter = dataModelConverter;
            _sysDataAccess = sysDataAccess;
        }

        public override bool IsDataSupported(DataModelType dataModelType)
        {
            // Delegated wholly to the converter; with the factory's composite, this is true when
            // any found converter accepts the type.
            return _dataModelConverter.IsDataModelConvertible(dataModelType);
        }

        protected override async Task<DataSentResult> SendDataInternal(DataStorageModel dataStorageModel)
        {
            // An empty event list posts nothing and still returns success, so the job marks the
            // record sent.
            var eventModels = _dataModelConverter.ConvertToEventModel(dataStorageModel);

            foreach (var eventModel in eventModels)
            {
                // The wait follows every post, including the last, so a record with three events
                // takes at least three seconds.
                await PostEvent(eventModel);
                // We should not get more than 10 data packets during 1 second
                await Task.Delay(TimeSpan.FromSeconds(1));
            }

            // Reached whenever the loop finishes; an exception from PostEvent instead leaves
            // SendData and reaches the job's catch.
            return DataSentResult.SuccessfullySent;
        }
        protected async Task PostEvent(EventModel eventModel)
        {
            // A fresh dictionary per post matters because AddEventModel uses Add, which throws on
            // a key already present.
            var postDataParts = CreateObrovikSpecificPostContentPart();
            AddEventModel(postDataParts, eventModel);

            var postData = CreatePostDataString(postDataParts);

            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(GA_Server);
            request.Method = "POST";
            // Cleared so the request goes direct unless stored proxy settings exist.
            request.Proxy = null;
            ExternalProxySettings proxySettings = _sysDataAccess.GetProxySettings();
            Utility.Communication.Proxy.OBROVIKProxy proxy = null;
            if (proxySettings != null)
            {
                proxy = new Utility.Communication.Proxy.OBROVIKProxy(proxySettings.Uri, proxySettings.username, proxySettings.password);
                if (proxySettings.username != null && proxySettings.password != null)
                {
                    proxy.Credentials = new NetworkCredential(proxySettings.username, proxySettings.password);
                }
            }
            if (proxy != null)
            {
                request.Proxy = proxy;
            }

            // Not caught, so a failure here propagates out of PostEvent.
            var stream = await request.GetRequestStreamAsync();

            // Disposing the writer flushes the body and closes the request stream before the
            // response is requested.
            using (var streamWriter = new System.IO.StreamWriter(stream))
            {
                await streamWriter.WriteAsync(postData);
            }
            try
            {
                // Errors at this step are caught, so they do not stop the send loop.
                using (var response = (HttpWebResponse)(await request.GetResponseAsync()))
                {
                    var statusCode = response.StatusCode;
                }
            }
            catch (Exception) { }
        }

        protected string CreatePostDataString(IDictionary<string, string> postContent)
        {
            // Example: pairs v=1 and ea=Start Up give "&v=1&ea=Start+Up", and TrimStart drops the
            // leading ampersand. Only values are encoded, and pairs follow the dictionary's
            // enumeration order.
            var retValue = postContent.Aggregate(string.Empty, (data, next) => $"{data}&{next.Key}={System.Net.WebUtility.UrlEncode(next.Value)}");

            return retValue.TrimStart('&');
        }

        /// <summary>
        /// Category and action are always added; label only when not blank, value only when
        /// present.
        /// </summary>
        protected void AddEventModel(IDictionary<string, string> postContent, EventModel eventModel)
        {
            postContent.Add(GA_EventCategory, eventModel.Category);
            postContent.Add(GA_EventAction, eventModel.Action);

            if (!string.IsNullOrWhiteSpace(eventModel.Label))
            {
                postContent.Add(GA_EventLabel, eventModel.Label);
            }
            if (eventModel.Value.HasValue)
            {
                postContent.Add(GA_EventValue, eventModel.Value.ToString());
            }
        }

        /// <summary>
        /// Built anew on each call, so every post starts with only these four keys.
        /// </summary>
        protected IDictionary<string, string> CreateObrovikSpecificPostContentPart()
        {
            var retValue = new Dictionary<string, string>()
            {
                // Protocol version
                { GA_ProtocolVersion, "1" },
                // OBROVIK specific tracking ID
                { GA_TrackingID, _trackingId },
                // Server specific session ID
                { GA_SessionID, _uniqueObrovikServerId},
                // Send type as event
                { GA_RecordType, "event"}
            };

            return retValue;
        }
    }
}
