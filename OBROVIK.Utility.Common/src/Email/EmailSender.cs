/*
 * Implements IEmailSender, which declares no members, so it adds no behaviour.
 */
using OBROVIK.Utility.Common.Email.Abstract;

namespace OBROVIK.Utility.Common.Email
{
    public class EmailSender : IEmailSender
    {
    }
}
