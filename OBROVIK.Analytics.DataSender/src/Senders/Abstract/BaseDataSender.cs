/*
 * Tracks delivery per record with bit flags. Each sender owns one bit of a record's affinity mask;
 * the bit is set after a successful send and tested to skip records already delivered. Subclasses
 * supply the bit, the type check and the transport.
 */
using System;
using System.Threading.Tasks;
using OBROVIK.Analytics.DataModel;

namespace OBROVIK.Analytics.DataSender.Senders.Abstract
{
    public abstract class BaseDataSender : IDataSender
    {
        public abstract SenderAffinityMask AffinityMask { get; }

        public abstract bool IsDataSupported(DataModelType dataModelType);
        public bool IsDataSent(DataStorageModel dataStorageModel)
        {
            if (dataStorageModel == null)
            {
                throw new ArgumentNullException(nameof(dataStorageModel));
            }

            // Example: a sender bit of 2 and a stored mask of 6 give 6 & 2 = 2, so the record
            // counts as sent; a stored mask of 4 gives 0, so it does not.
            return (dataStorageModel.CurrentAffinityMask & (long)AffinityMask) == (long)AffinityMask;
        }
        public async Task<DataSentResult> SendData(DataStorageModel dataStorageModel)
        {
            if (dataStorageModel == null)
            {
                throw new ArgumentNullException(nameof(dataStorageModel));
            }
            if (string.IsNullOrWhiteSpace(dataStorageModel.DataModelJson))
            {
                throw new ArgumentNullException(nameof(dataStorageModel.DataModelJson));
            }
            if (!IsDataSupported(dataStorageModel.DataModelType))
            {
                return DataSentResult.DataIsNotSupported;
            }

            var result = await SendDataInternal(dataStorageModel);
            if (result == DataSentResult.SuccessfullySent)
            {
                // Only success sets the bit; any other result leaves the mask unchanged.
                dataStorageModel.CurrentAffinityMask = dataStorageModel.CurrentAffinityMask | (long)AffinityMask;
            }

            return result;
        }

        protected abstract Task<DataSentResult> SendDataInternal(DataStorageModel dataStorageModel);
    }
}
