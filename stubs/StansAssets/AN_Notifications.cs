// Stands in for Stan's Assets Android Native local notifications (SA.Android.App).
// Plain local replacement: nothing is shown; scheduled requests are kept in a list (the device's
// state, kept across engine resets) that the host and tests read through AN_NotificationManager.Scheduled.
using System;
using System.Collections.Generic;

namespace SA.Android.App
{
    public static class AN_NotificationManager
    {
        private static readonly List<AN_NotificationRequest> scheduled = new List<AN_NotificationRequest>();

        /// <summary>The requests waiting to fire, oldest first (stand-in's own member).</summary>
        public static IReadOnlyList<AN_NotificationRequest> Scheduled => scheduled.AsReadOnly();

        /// <summary>Schedules a request; it replaces a scheduled one with the same identifier.</summary>
        public static void Schedule(AN_NotificationRequest request)
        {
            if (request == null) throw new ArgumentNullException(nameof(request));
            scheduled.RemoveAll(r => r.Identifier == request.Identifier);
            scheduled.Add(request);
        }

        public static void CancelAll() { scheduled.Clear(); }
    }

    public static class AN_NotificationCompat
    {
        /// <summary>The content of a notification.</summary>
        public class Builder
        {
            public string ContentTitle { get; private set; } = "";
            public string ContentText { get; private set; } = "";
            public void SetContentTitle(string title) { ContentTitle = title; }
            public void SetContentText(string text) { ContentText = text; }
        }
    }

    /// <summary>Fires once after the delay given to SetDate.</summary>
    public class AN_AlarmNotificationTrigger
    {
        public TimeSpan Delay { get; private set; }

        public void SetDate(TimeSpan delay)
        {
            Delay = delay;
        }
    }

    public class AN_NotificationRequest
    {
        public AN_NotificationRequest(int identifier, AN_NotificationCompat.Builder content, AN_AlarmNotificationTrigger trigger)
        {
            Identifier = identifier;
            Content = content;
            Trigger = trigger;
        }

        public int Identifier { get; }
        public AN_NotificationCompat.Builder Content { get; }
        public AN_AlarmNotificationTrigger Trigger { get; }
    }
}
