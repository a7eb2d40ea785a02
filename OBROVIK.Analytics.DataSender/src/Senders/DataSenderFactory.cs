/*
 * Builds the sender for a requested affinity mask. It first requires identity data. When the mask
 * includes the analytics bit, it finds the concrete converter types in the converters' assembly by
 * reflection, creates each one, and wraps them in a composite passed to the analytics sender. Any
 * other mask is rejected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using OBROVIK.Analytics.DataSender.Identity.Abstract;
using OBROVIK.Analytics.DataSender.Senders.Abstract;
using OBROVIK.Analytics.DataSender.Senders.GoogleAnalytics;
using OBROVIK.Analytics.DataSender.Senders.GoogleAnalytics.Converters;
using OBROVIK.Analytics.DataSender.Senders.GoogleAnalytics.Converters.Abstract;
using OBROVIK.DataAccess.Data.System;

namespace OBROVIK.Analytics.DataSender.Senders
{
    public class DataSenderFactory : IDataSenderFactory
    {
        private IIdentityProvider _serverIdentityProvider;

        public DataSenderFactory(IIdentityProvider serverIdentityProvider)
        {
            if (serverIdentityProvider == null)
            {
                throw new ArgumentNullException(nameof(serverIdentityProvider));
            }

            _serverIdentityProvider = serverIdentityProvider;
        }

        public IDataSender CreateDataSender(SenderAffinityMask senderAfinityMask)
        {
            var identityInfo = _serverIdentityProvider.GetIdentityInformation();

            if (identityInfo == null)
            {
                throw new InvalidOperationException("The application identity information is not specified.");
            }

            // Only the analytics bit is tested, so a mask with extra bits still yields the
            // analytics sender.
            if ((senderAfinityMask & SenderAffinityMask.GoogleAnalytics) != 0)
            {
                List<IDataModelConverter> converters = new List<IDataModelConverter>();

                // ImplementedInterfaces includes inherited interfaces, so subclasses of
                // BaseDataModelConverter<T> match; the composite is excluded because it is built
                // below from the found converters.
                var converterTypes = typeof(CompositeDataModelConverter).GetTypeInfo().Assembly.GetTypes().Where(t =>
                {
                    var typeInfo = t.GetTypeInfo();

                    return typeInfo.ImplementedInterfaces.Contains(typeof(IDataModelConverter)) &&
                        !typeInfo.IsAbstract &&
                        t != typeof(CompositeDataModelConverter);
                });

                foreach (var converterType in converterTypes)
                {
                    try
                    {
                        // Types without a public parameterless constructor, or whose constructor
                        // throws, are left out; if all fail, the composite is empty and the sender
                        // treats every type as unsupported.
                        var converter = (IDataModelConverter)Activator.CreateInstance(converterType);
                        converters.Add(converter);
                    }
                    catch (Exception)
                    {
                        // A converter can't be created. Omit it.
                    }
                }

                var compositeConvertor = new CompositeDataModelConverter(converters);
                var dataAccess = new SystemDataAccess();

                return new GoogleAnalyticsDataSender(identityInfo.InstanceId, identityInfo.GATrackingId, compositeConvertor, dataAccess);
            }

            throw new ArgumentOutOfRangeException("Requested unsupported data sender");
        }
    }
}
