/*
 * Bit flags for token kinds; each single member is a distinct power of two so they combine.
 */
using System;

namespace SendTo.Code.Enums
{
    [Flags]
    public enum TokenType
    {
        None = 0,
        UsernamePassword = 1,
        SMSEverySession = 2,
        SMSEveryDay = 4,
        SMSEveryWeek = 8,
        Certificate = 16,
        LdapDomain = 32,
        SMSNonMobile = 64,
        /// <summary>
        /// Equals 2 | 4 | 8 = 14; ANDing a value with it is nonzero if any of those SMS flags is
        /// set, while SMSNonMobile is not included.
        /// </summary>
        MaskForSMS = (SMSEverySession | SMSEveryDay | SMSEveryWeek)
    }
}
