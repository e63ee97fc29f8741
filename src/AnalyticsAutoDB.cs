/*
 * The persisted analytics record OGAnalytics keeps: closed play sessions, logged events with their
 * values, the names logged once, counters, the current session's start and length, and the
 * player's tags. __UpdateFieldsBeforeUploading refreshes the fields copied from TechMgr and OGKey
 * just before an upload.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Every list starts empty, and both current-session timestamps start at the moment the object is
/// constructed, in UTC.
/// </summary>
[Serializable]
public class AnalyticsAutoDB
{
    [Serializable]
    public class Session
    {
        public int index;
        public DateTime sessionStartsAtDT;
        public DateTime sessionEndsAtDT;
        public string sessionStartsAt;
        public string sessionEndsAt;
        public int sessionLengthInSecs;
        public int sessionGapInMinutes;
    }

    [Serializable]
    public class Event
    {
        [Serializable]
        public class Value
        {
            public string key;
            public int value;

            /// <summary>
            /// Serializers that create the object before setting its fields need this parameterless
            /// constructor; it leaves key null and value 0.
            /// </summary>
            public Value() { }

            public Value(string key, int value)
            {
                this.key = key;
                this.value = value;
            }
        }

        public int index;
        public string name;
        public string loggedAt;
        public List<Value> values;

        /// <summary>
        /// The parameterless constructor leaves loggedAt and values null; only the other
        /// constructor stamps the time.
        /// </summary>
        public Event() { }

        public Event(int index, string name, List<Value> values)
        {
            this.index = index;
            this.name = name;
            // The "u" format gives the universal sortable pattern "yyyy-MM-dd HH:mm:ssZ", the same
            // one lastUpdatedAt uses, so the two compare as plain strings.
            this.loggedAt = DateTime.UtcNow.ToString("u");
            // The caller's list is kept by reference, so any later change the caller makes to that
            // list also shows in this event.
            this.values = values;
        }
    }

    public string userGuid;
    public string appVersion;
    public int buildNumber;
    public int accumAppTimeInSeconds;
    public string lastUpdatedAt;

    public string playerName = string.Empty;
    public string mongoDbCollectionName = string.Empty;
    /// <summary>
    /// Integer Random.Range excludes its upper bound, so the bucket is 0 to 99. It is drawn each
    /// time a record is constructed.
    /// </summary>
    public int bucketNumber = UnityEngine.Random.Range(0, 100);
    public bool imNotRobot;
    public int highestStageOrderPassed;
    public int numOfTimesDataUploaded;

    public int numOfSessions;
    public DateTime currentSessionStartAt = DateTime.UtcNow;
    public int currentSessionTimeInSecs;
    public DateTime lastAppPausedAt = DateTime.UtcNow;
    public List<Session> sessions = new List<Session>();

    public int numOfEvents;
    public List<Event> events = new List<Event>();
    public List<string> uniqueEventNameLog = new List<string>();

    /// <summary>
    /// This needs TechMgr.Stats to be initialized first, since it reads Stats.db. It overwrites the
    /// four copied fields every time and never reads their old values.
    /// </summary>
    public void __UpdateFieldsBeforeUploading()
    {
        userGuid = TechMgr.Stats.db.userGuid;
        appVersion = OGKey.AppVersion;
        buildNumber = OGKey.BuildNumber;
        accumAppTimeInSeconds = TechMgr.Stats.AccumAppTimeInSeconds;
        lastUpdatedAt = DateTime.UtcNow.ToString("u");
    }
}
