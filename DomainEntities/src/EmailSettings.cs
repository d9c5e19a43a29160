/*
 * Holds e-mail notification settings: an on/off flag, the recipients, and the SMTP server, port,
 * user and password. Each recipient carries its own event types, and GetRecipient finds one by
 * address. SmtpPort starts at -1 until a value is set.
 */
using System;
using System.Collections.Generic;
using System.Net.Mail;

namespace DomainEntities
{
    public class EmailSettings
    {
        private bool _enabled;

        public bool Enabled
        {
          get { return _enabled; }
          set { _enabled = value; }
        }

        private List<EventEmailRecipient> _recipients = new List<EventEmailRecipient>();
        
        public List<EventEmailRecipient> Recipients
        {
          get { return _recipients; }
          set { _recipients = value; }
        }

        private string _smtpServer;

        public string SmtpServer
        {
          get { return _smtpServer; }
          set { _smtpServer = value; }
        }

        private int _smtpPort = -1;

        public int SmtpPort
        {
          get { return _smtpPort; }
          set { _smtpPort = value; }
        }
        private string _smtpUser;

        public string SmtpUser
        {
          get { return _smtpUser; }
          set { _smtpUser = value; }
        }
        private string _smtpPsswd;

        public string SmtpPsswd
        {
          get { return _smtpPsswd; }
          set { _smtpPsswd = value; }
        }

        /// <summary>
        /// Returns the first recipient whose Address equals a, or null if none does. Every
        /// recipient needs a non-null Address, because Equals is called on it.
        /// </summary>
        public EventEmailRecipient GetRecipient(MailAddress a)
        {
          foreach (EventEmailRecipient r in Recipients)
          {
            if (r.Address.Equals(a))
            {
              return r;
            }
          }
          return null;
        }


    }
}
