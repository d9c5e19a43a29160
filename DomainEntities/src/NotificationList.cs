using System;
using System.Collections.Generic;
using System.Net.Mail;

namespace DomainEntities
{   
    /// <summary>
    /// This class keeps a list of notifications that should be send to people.
    /// </summary>
    public class NotificationList : Dictionary<MailAddress, List<EmailNotification>>
    {
        private DateTime gotFromDbTime;
        public DateTime GotFromDbTime
        {
            get { return gotFromDbTime; }
            set { gotFromDbTime = value; }
        }

        public void InsertNotification(EmailNotification n)
        {
            try
            {                
                // Groups notifications per recipient through MailAddress equality; a null Address
                // throws.
                if (!ContainsKey(n.Address))
                    Add(n.Address,new List<EmailNotification>());
                // Insertion order is kept within each recipient's list.
                this[n.Address].Add(n);
            }
            catch { throw; }
        }
    }
}
