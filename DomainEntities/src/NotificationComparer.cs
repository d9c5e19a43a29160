/*
 * Orders email notifications by Time, which is the event time for EVENT notifications and
 * ExtraEventTime for every other type.
 */
using System;
using System.Collections.Generic;

namespace DomainEntities
{
    public class NotificationComparer :IComparer<EmailNotification>
    {
        public int Compare(EmailNotification x, EmailNotification y)
        {
            int result;
            try
            {                
                result = x.Time.CompareTo(y.Time);
            }
            catch { throw; }
            return result;
        }
    }
}
