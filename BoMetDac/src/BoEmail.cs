/*
 * Hands e-mail settings and notification calls straight to DaEmail. The settings methods also keep
 * CommonMetDac.Common.EventMailSettings matching the settings last read or written.
 */
using System;
using DaMetDac;
using DomainEntities;
using ZalraNo.Model.Event;

namespace BoMetDac
{
    /// <summary>
    /// Pass-through for e-mail settings and event notifications.
    /// </summary>
    public static class BoEmail
    {
        public static EmailSettings GetSettings()
        {
            // Every call reloads the shared copy from storage, so later readers of
            // EventMailSettings see this read.
            CommonMetDac.Common.EventMailSettings = DaEmail.GetSettings();
            return CommonMetDac.Common.EventMailSettings;
        }

        public static void SetSettings(EmailSettings settings)
        {
            // Storage is written first, so if DaEmail.SetSettings throws, the shared copy keeps
            // its previous settings.
            DaEmail.SetSettings(settings);
            CommonMetDac.Common.EventMailSettings = settings;
        }

        public static NotificationList GetNotifications()
        {
            return DaEmail.GetNotifications();
        }

        public static void NotifyEvent(long dbEventId, Event ev, int deviceId)
        {
            DaEmail.NotifyEvent(dbEventId, ev, deviceId);
        }

        public static void NotifyXtraEvent(EmailNotification.NotificationType notificationType, 
            int deviceId)
        {
            DaEmail.NotifyXtraEvent(notificationType, deviceId);
        }

        public static void InsertNotification(EmailNotification.NotificationType type, string email,
            int deviceId, long eventId, DateTime xtraEventTime, EmailNotification.NotificationStatus status) {
            DaEmail.InsertNotification(type, email, deviceId, eventId, xtraEventTime, status);
        }

        /// <summary>
        /// Removes notifications stored before the given time.
        /// </summary>
        public static void DeleteNotificationsBefore(DateTime timeGetNotific) {
            DaEmail.DeleteNotificationsBefore(timeGetNotific);
        }
    }
}
