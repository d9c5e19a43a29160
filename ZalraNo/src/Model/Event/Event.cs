using System;

namespace ZalraNo.Model.Event
{
    /// <summary>
    /// One event recorded by an instrument: its type code (three digits, e.g. "010"), time, the
    /// ten measured values F0..F9 and three status values S0..S2 the instrument stores with it.
    /// </summary>
    [Serializable]
    public class Event
    {
        /// <summary>Event type code of a report (a report header event; S0 holds the days it covers).</summary>
        public const string REPORT_EVENT_TYPE = "200";

        private long dbId = -1;
        private string eventType = "";
        private string comment = "";
        private string code = "";

        public long DbId { get { return dbId; } set { dbId = value; } }
        public string EventType { get { return eventType; } set { eventType = value; } }
        public DateTime Time { get; set; }
        public double F0 { get; set; }
        public double F1 { get; set; }
        public double F2 { get; set; }
        public double F3 { get; set; }
        public double F4 { get; set; }
        public double F5 { get; set; }
        public double F6 { get; set; }
        public double F7 { get; set; }
        public double F8 { get; set; }
        public double F9 { get; set; }
        public int S0 { get; set; }
        public int S1 { get; set; }
        public int S2 { get; set; }
        public string Comment { get { return comment; } set { comment = value; } }
        public string Code { get { return code; } set { code = value; } }

        /// <summary>True for report events.</summary>
        public bool IsReport
        {
            get { return eventType == REPORT_EVENT_TYPE; }
        }

        /// <summary>The display name of this event's type.</summary>
        public string DisplayEventType
        {
            get { return GetName(eventType); }
        }

        /// <summary>
        /// Display name of an event type code, from the texts (key EVENT_&lt;code&gt;); an unknown
        /// code gives "Event &lt;code&gt;".
        /// </summary>
        public static string GetName(string eventCode)
        {
            string name = null;
            if (!string.IsNullOrEmpty(eventCode))
                name = AppTextsCalrevel.ResourceManager.GetString("EVENT_" + eventCode, AppTextsCalrevel.Culture);
            return name ?? (AppTextsCalrevel.EVENT + " " + eventCode);
        }

        public override string ToString()
        {
            return Time.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + DisplayEventType;
        }
    }
}
