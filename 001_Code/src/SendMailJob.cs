namespace SendTo
{
    using BrainloopClientLibrary.BrainloopServices;

    /// <summary>
    /// This class represents a mail-r(ecipient-list) job.
    /// </summary>
    public class SendMailJob
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SendMailJob"/> class.
        /// </summary>
        public SendMailJob(string[] recipients, string subject, string message, SendLinkType linkType, int maxLinkAge)
        {
            // Stores the arguments as given. Recipients keeps the caller's array rather than a
            // copy, so later changes to that array show through. No argument is checked; null or
            // empty values stay as they are.
            Recipients = recipients;
            Subject = subject;
            Message = message;
            LinkType = linkType;
            MaxLinkAge = maxLinkAge;
        }

        #region Properties

        /// <summary>
        /// Gets the recipients.
        /// </summary>
        /// <value>The recipient.</value>
        public string[] Recipients { get; private set; }

        /// <summary>
        /// Gets the subject.
        /// </summary>
        /// <value>The subject.</value>
        public string Subject { get; private set; }

        /// <summary>
        /// Gets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; private set; }

        /// <summary>
        /// Gets the type of the link.
        /// </summary>
        /// <value>The type of the link.</value>
        public SendLinkType LinkType { get; private set; }

        /// <summary>
        /// Gets the maximum age of the link.
        /// </summary>
        /// <value>The maximum age of the link.</value>
        public int MaxLinkAge { get; private set; }
        #endregion
    }
}
