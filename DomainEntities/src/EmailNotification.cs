using System;
using System.Net.Mail;

namespace DomainEntities
{
    public class EmailNotification
    {  
        /// <summary>
        /// Defaults to NOT_ATTEMPTED, the enum's zero value.
        /// </summary>
        private EmailNotification.NotificationStatus _status;
        private MailAddress address;
        private ZalraNo.Model.Event.Event _event;
        private Device _device;
        private DateTime _insertTime;

        /// <summary>
        /// EVENT by default, so Time and DisplayNotificationEvent read Event unless Type is
        /// changed.
        /// </summary>
        private NotificationType _type = NotificationType.EVENT;
        private DateTime _extraEventTime = DateTime.MinValue;

        public EmailNotification(MailAddress address)
        {
            this.address = address;
        }

        /// <summary>
        /// Could also be an Error notification. Not only the fact that we got one or more events 
        /// from the meter.
        /// </summary>
        public NotificationType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Should be use to determine if the email notification was sucesfully
        /// sent.
        /// </summary>
        public EmailNotification.NotificationStatus Status
        {
            get { return _status; }
            set { _status = value; }
        }
     
        public MailAddress Address
        {
            get { return address; }
            set { address = value; }
        }

        /// <summary>
        /// Holds a reference to the connected event.
        /// </summary>
        public ZalraNo.Model.Event.Event Event
        {
            get { return _event; }
            set { _event = value; }
        }

        /// <summary>
        /// Holds a reference to the connected device.
        /// </summary>
        public Device Device
        {
            get { return _device; }
            set { _device = value; }
        }
        
        
        /// <summary>
        /// Holds the ExtraEventTime if this notification is of type CONNECT_DOWNLOAD_FAILED.
        /// The access point will be the Device.DbLocation.ExtraEventTime
        /// </summary>
        public DateTime ExtraEventTime
        {
            get { return _extraEventTime; }
            set { _extraEventTime = value; }
        }

        /// <summary>
        /// Sometimes it is the ExtraEventTime that makes this notification 
        /// interesting. Then the event time shows the time of which the meter
        /// connection failed.
        /// </summary>
        public DateTime Time
        {
            get
            {
                try
                {
                    // An EVENT notification needs Event set, or this throws.
                    if (Type == NotificationType.EVENT)
                        return Event.Time;
                    else
                        return ExtraEventTime;
                }
                catch { throw; }
            }
        }

        public DateTime InsertTime
        {
            get { return _insertTime; }
            set { _insertTime = value; }
        }

        /// <summary>
        /// When there is an event. Use the displayevent type. Otherwise
        /// return something appreciated.
        /// </summary>
        public string DisplayNotificationEvent
        {
            get
            {
                try
                {
                    // Same rule as Time: EVENT requires a non-null Event.
                    if (Type == NotificationType.EVENT)
                        return Event.DisplayEventType;
                    else
                        return "Connection or download failed";
                }
                catch { throw; }
            }
        }

        public enum NotificationStatus
        {
            /// <summary>
            /// The zero value, so a new notification starts as not attempted.
            /// </summary>
            NOT_ATTEMPTED = 0,
            EMAIL_SEND_FAILED,
            OTHER_ERROR
        }

        public enum NotificationType
        {
            /// <summary>
            /// Device event notification. The core method of this software to notify the
            /// proper people.
            /// </summary>
            EVENT = 1,
            /// <summary>
            /// Either connection not working or the downloader did not download
            /// any data.
            /// </summary>
            CONNECT_DOWNLOAD_FAILED = 2
        }
    }
}
