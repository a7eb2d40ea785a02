 /*
  * Outcome of a send; numbering starts at 1, so the default 0 names no outcome.
  */
 namespace OBROVIK.Analytics.DataSender.Senders
{
    public enum DataSentResult
    {
        DataIsNotSupported = 1,
        SuccessfullySent = 2,
        FailedToSent = 3
    }
}
