/*
 * Records play sessions and custom events in a persisted store, then uploads them as JSON merged
 * with a second in-memory store to a collection server. Init hooks a per-second counter that grows
 * the current session. On resume after more than 30 minutes away, the pause handler closes that
 * session, saves and posts. Every logging and posting path checks the global enable keys, and
 * logging and posting stop once sessions plus events exceed 2000. PostDataToServer refreshes
 * derived fields, sets a busy flag and starts the PostData coroutine, which clears the flag when
 * the response arrives, so only one upload runs at a time.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class OGAnalytics : BasePlugin , IOGAnalytics
{
    /// <summary>
    /// Persisted store loaded from the datastore in Init; every save writes it to disk, so its
    /// counters and lists survive restarts.
    /// </summary>
    public AnalyticsAutoDB m_autoDb;
    /// <summary>
    /// Created fresh in Init and never saved here; its fields are merged into the uploaded JSON
    /// ahead of the persisted store's fields.
    /// </summary>
    private AnalyticsDB m_db;
    private const string updateSuccessRespondMsg = "success";
    private const int minSessionGapInMinutes = 30;
    /// <summary>
    /// Accumulated app time at the end of the last upload; the sampling cooldown in
    /// PostDataToServer measures from it.
    /// </summary>
    private int lastPostDataInAccumSecond;
    private bool m_isInit;
    private bool isAppPaused;
    private bool isPostingData;
    /// <summary>
    /// -1 means PostDataIfConditionOk has not posted yet, so its next call posts at once and
    /// records the app time.
    /// </summary>
    private int postDataLastTimeInSeconds = -1;
    private int postDataIntervalTimeInSeconds = 60;

    public override bool LogEnabled { get { return m_logEnabled; } set { m_logEnabled = value; } }

    /// <summary>
    /// True only when remote config enables uploads and the current Android app version is not in
    /// the remote disabled list; only the posting path checks it, not the logging methods.
    /// </summary>
    bool remoteEnable
    {
        get
        {
            return TechMgr.Remote.Config.OGAnalyticsEnable
                && !TechMgr.Remote.Config.OGAnalyticsAndroidDisabledVersion.Contains(OGKey.AndroidAppVersion);
        }
    }

    public override void Init()
    {
        m_autoDb = TechMgr.Datastore.GetModel<AnalyticsAutoDB>(); // get persistent datastore 
        m_db = new AnalyticsDB();

        // check if we can proceed with the Sdk's initialization process
        if (OGKey.EnableAllTech == false || OGKey.EnableOGAnalytics == false)
        {
            if (m_logEnabled)
                Debug.Log("[OGAnalytics].Init(): failed, please check the following settings:\n" +
                "OGKey.EnableAllTech = true \n" +
                "OGKey.EnableOGAnalytics = true");
            return;
        }

        // Listen for changes in Time
        TechMgr.Stats.onEverySecondDelegate += OnEverySecondDelegate;

        m_isInit = true;
    }


    /// <summary>
    /// Counts seconds in memory only; the value reaches disk with the next save, such as a logged
    /// event or a closed session.
    /// </summary>
    void OnEverySecondDelegate(int appTimeInSecond)
    {
        // increase a second to current session length
        m_autoDb.currentSessionTimeInSecs++;
    }

    /// <summary>
    /// Pausing stamps lastAppPausedAt, and resuming compares the current time with it to decide
    /// whether the previous session has ended.
    /// </summary>
    public override void _OnApplicationPause(bool pauseStatus)
    {
        if (m_isInit == false)
            return;

        isAppPaused = pauseStatus;
        if (isAppPaused == false)
        {
            // just resume form a pause/shutdown
            int gapTime = (int)(System.DateTime.UtcNow - m_autoDb.lastAppPausedAt).TotalMinutes; // calculate session gapInMinute if this is a new session
            // Example: paused at 10:00 and resumed at 10:45 gives 45, so the session that ran up
            // to 10:00 is closed and a new one starts now.
            if (gapTime > OGAnalytics.minSessionGapInMinutes)
            {
                // add a session
                int sessionGapInMinute = 0;
                // The first session has no predecessor, so its gap stays 0; later ones measure
                // from the previous session's end to this session's start.
                if (m_autoDb.numOfSessions >= 1)
                {
                    DateTime endTs = m_autoDb.sessions[m_autoDb.sessions.Count - 1].sessionEndsAtDT;
                    sessionGapInMinute = (int)(m_autoDb.currentSessionStartAt - endTs).TotalMinutes;
                }

                // The closed session ends at the pause time rather than now, its index is
                // one-based, and its length is the seconds counted while it ran.
                m_autoDb.sessions.Add(new AnalyticsAutoDB.Session
                {
                    index = m_autoDb.numOfSessions + 1,
                    sessionStartsAtDT = m_autoDb.currentSessionStartAt,
                    sessionEndsAtDT = m_autoDb.lastAppPausedAt,
                    sessionStartsAt = m_autoDb.currentSessionStartAt.ToString("u"),
                    sessionEndsAt = m_autoDb.lastAppPausedAt.ToString("u"),
                    sessionLengthInSecs = m_autoDb.currentSessionTimeInSecs,
                    sessionGapInMinutes = sessionGapInMinute
                });

                //   increase session count
                //   set currentSessionLength to zero
                //   set currentSessionStartAt to now
                m_autoDb.currentSessionTimeInSecs = 0;
                m_autoDb.currentSessionStartAt = System.DateTime.UtcNow;
                m_autoDb.numOfSessions++;
                // Saving after the reset persists the closed session and the fresh counters
                // together.
                TechMgr.Datastore.SaveModelToDisk<AnalyticsAutoDB>();

                // Uploads the session just closed; all guards in PostDataToServer still apply.
                PostDataToServer();
            }
        }
        else
        {
            // just paused
            m_autoDb.lastAppPausedAt = System.DateTime.UtcNow;

            // post data to server if uploadTime is longger then 30 secs
            if (TechMgr.Stats.AppTimeInSeconds - postDataLastTimeInSeconds > postDataIntervalTimeInSeconds * 0.5f)
            {
                // Example: with the 60-second interval the threshold is 30, and with the initial
                // baseline of -1 the app time must be at least 30 seconds; this post does not move
                // postDataLastTimeInSeconds.
                PostDataToServer();
            }
        }
    }

    /// <summary>
    /// Returns false when the store is not loaded; the 2000 limit counts sessions and events
    /// together, e.g. 1500 sessions plus 501 events blocks further logging and posting.
    /// </summary>
    bool isOverSize()
    {
        if (m_autoDb == null)
            return false;

        // stop logging if we exceed 2,000 logs
        if (m_autoDb.numOfSessions + m_autoDb.numOfEvents > 2000)
            return true;
        return false;
    }

    /// <summary>
    /// The name is kept in the persisted store and written to disk at once.
    /// </summary>
    public void SetCustomMongoDbCollectionName(string mongoDbCollectionName)
    {
        m_autoDb.mongoDbCollectionName = mongoDbCollectionName;
        TechMgr.Datastore.SaveModelToDisk<AnalyticsAutoDB>();
    }

    /// <summary>
    /// Lets both stores recompute derived fields just before serialization; only the persisted
    /// store is written to disk.
    /// </summary>
    void UpdateFieldsBeforeUploading()
    {
        m_autoDb.__UpdateFieldsBeforeUploading();
        TechMgr.Datastore.SaveModelToDisk<AnalyticsAutoDB>();

        m_db.__UpdateCustomFieldsBeforeUploading();
    }

    /// <summary>
    /// Events get one-based indexes from numOfEvents, and each call saves the whole store, so an
    /// event is kept even if the app stops before the next upload.
    /// </summary>
    public void LogEvent(string eventName, List<AnalyticsAutoDB.Event.Value> values)
    {
        if (OGKey.EnableAllTech == false || OGKey.EnableOGAnalytics == false)
        {
            if (m_logEnabled)
                Debug.Log("[OGAnalytics].LogEvent: OGKey or Remote not enable");
            return;
        }

        if (isOverSize())
        {
            if (m_logEnabled)
                Debug.Log("[OGAnalytics].LogEvent: isOverSize");
            return;
        }

        if (m_logEnabled)
            Debug.Log("[OGAnalytics].LogEvent: called.");

        m_autoDb.events.Add(new AnalyticsAutoDB.Event(
            m_autoDb.numOfEvents + 1,
            eventName, values));
        m_autoDb.numOfEvents++;

        // Save to disk
        TechMgr.Datastore.SaveModelToDisk<AnalyticsAutoDB>();
    }

    public void LogEventOnce(string uniqueEventName, List<AnalyticsAutoDB.Event.Value> values)
    {
        if (OGKey.EnableAllTech == false || OGKey.EnableOGAnalytics == false)
        {
            if (m_logEnabled)
                Debug.Log("[OGAnalytics].LogEventOnce: OGKey or Remote not enable");
            return;
        }

        if (isOverSize())
        {
            if (m_logEnabled)
                Debug.Log("[OGAnalytics].LogEventOnce: isOverSize");
            return;
        }

        // Exact, case-sensitive match against every name already logged through this method.
        bool _exist = m_autoDb.uniqueEventNameLog.Exists(x => x.Equals(uniqueEventName));
        if (_exist == false)
        {
            if (m_logEnabled)
                Debug.Log("[OGAnalytics].LogEventOnce: called.");

            // Recording the name before LogEvent means the save inside LogEvent persists it, so
            // repeated calls are skipped even after a restart.
            m_autoDb.uniqueEventNameLog.Add(uniqueEventName);
            LogEvent(uniqueEventName, values);
        }
        else
        {
            if (m_logEnabled)
                Debug.Log("[OGAnalytics].LogEventOnce: Event exist.");
        }
    }

    /// <summary>
    /// Keeps the highest stage order seen; a lower or equal value changes nothing, and nothing is
    /// saved here, so the value reaches disk with the next save.
    /// </summary>
    public void LogHighestStageOrderPassed(int stageOrder)
    {
        if (OGKey.EnableAllTech == false || OGKey.EnableOGAnalytics == false)
        {
            if (m_logEnabled)
                Debug.Log("[OGAnalytics].LogHighestStageOrderPass: OGKey or Remote not enable");
            return;
        }

        if (isOverSize())
        {
            if (m_logEnabled)
                Debug.Log("[OGAnalytics].LogHighestStageOrderPass: isOverSize");
            return;
        }

        if (m_logEnabled)
            Debug.Log("[OGAnalytics].LogHighestStageOrderPass: called.");

        if (m_autoDb.highestStageOrderPassed < stageOrder)
        {
            m_autoDb.highestStageOrderPassed = stageOrder;
        }
    }

    public void ConfirmImNotRobot()
    {
        if (OGKey.EnableAllTech == false || OGKey.EnableOGAnalytics == false)
        {
            if (m_logEnabled)
                Debug.Log("[OGAnalytics].LogEvent: OGKey or Remote not enable");
            return;
        }

        // Set and saved immediately; nothing here ever clears it.
        m_autoDb.imNotRobot = true;
        TechMgr.Datastore.SaveModelToDisk<AnalyticsAutoDB>();
    }

    /// <summary>
    /// Splices the two JSON objects into one by dropping the closing brace of the first and the
    /// opening brace of the second: {"a":1} and {"b":2} become {"a":1,"b":2}. If the in-memory
    /// store serializes to {}, only the persisted store is returned, and the result is null when
    /// either side is empty.
    /// </summary>
    private string MergeDbs(bool prettyPrint = false)
    {
        string jsonDB = JsonUtility.ToJson(m_db, prettyPrint);
        string jsonAutoDB = JsonUtility.ToJson(m_autoDb, prettyPrint);

        if (jsonDB != null && jsonAutoDB != null && jsonDB.Length > 0 && jsonAutoDB.Length > 0)
        {
            string merged = jsonAutoDB;
            if (jsonDB.Length > 2)
            {
                merged = jsonDB.Substring(0, jsonDB.Length - 1) + "," + jsonAutoDB.Substring(1, jsonAutoDB.Length - 1);
            }
            else
            {
                merged = jsonAutoDB;
            }
            return merged;
        }

        return null;
    }

    /// <summary>
    /// Guards run in order: enable keys and remote switch, size limit, busy flag, then in sampling
    /// setups the user must be in the sample and past the remote upload interval.
    /// </summary>
    public void PostDataToServer()
    {
        if (OGKey.EnableAllTech == false || OGKey.EnableOGAnalytics == false || remoteEnable == false)
        {
            if (m_logEnabled)
                Debug.Log("[OGAnalytics].PostDataToServer: failed, please check the following settings:\n" +
                    "OGKey.EnableAllTech = true \n" +
                    "OGKey.EnableOGAnalytics = true \n" +
                    "RemoteConfig.OGAnalyticsIOSEnableVersion = \"{\"+OGKey.IOSAppVersion+\"}\" OR \n" +
                    "RemoteConfig.OGAnalyticsAndroidEnableVersion = \"{\"+OGKey.AndroidAppVersion+\"}\" \n" +
                    "RemoteConfig.OGAnalyticsEnable = true");
            return;
        }

        if (isOverSize())
        {
            if (m_logEnabled)
                Debug.Log("[OGAnalytics].PostDataToServer: failed, isOverSize");
            return;
        }

        if (isPostingData)
        {
            if (m_logEnabled)
                Debug.Log("[OGAnalytics].PostDataToServer: failed, We are currently posting data. Cannot post data simultaneously.");
            return;
        }

        if (OGKey.EnableSamplingUser == true)
        {
            if (TechMgr.Stats.db.isUserInSampleRange == false)
            {
                if (OGKey.EnableTechLogs)
                    Debug.Log("[OGAnalytics].PostDataToServer: failed , The user isn't the sampling user");
                return;
            }
            else
            {
                // Example: a last upload at 1000 accumulated seconds with a 300-second interval
                // blocks posting until accumulated time reaches 1300.
                if (TechMgr.Stats.AccumAppTimeInSeconds < (lastPostDataInAccumSecond + TechMgr.Remote.Config.OGAnalyticsUploadIntervalInSeconds))
                {
                    if (OGKey.EnableTechLogs)
                        Debug.Log("[OGAnalytics].PostDataToServer: failed , the post data to server is in colddown");
                    return;
                }
            }
        }

        // Set before the coroutine starts so that a second call in the meantime is refused;
        // PostData clears it.
        isPostingData = true;

        UpdateFieldsBeforeUploading();
        // The coroutine is started by name, so renaming PostData means changing this string too.
        StartCoroutine("PostData");
    }

    /// <summary>
    /// Meant for repeated calls: the first call posts at once, later ones at most once per 60
    /// seconds of app time; e.g. last post at 100, a call at 150 does nothing, a call at 161 posts.
    /// </summary>
    public void PostDataIfConditionOk()
    {
        if (postDataLastTimeInSeconds < 0)
        {
            postDataLastTimeInSeconds = (int)TechMgr.Stats.AppTimeInSeconds;
            PostDataToServer();
        }
        else
        {
            if (TechMgr.Stats.AppTimeInSeconds - postDataLastTimeInSeconds > postDataIntervalTimeInSeconds)
            {
                postDataLastTimeInSeconds = (int)TechMgr.Stats.AppTimeInSeconds;
                PostDataToServer();
            }
        }
    }

    IEnumerator PostData()
    {
        WWWForm form = new WWWForm();
        // Joins the SKU and the user GUID into the key that identifies this device's data on the
        // server.
        form.AddField("key", OGKey.Sku + "_" + TechMgr.Stats.db.userGuid);
        form.AddField("sku", OGKey.Sku);
        form.AddField("jsonData", MergeDbs(false));
        form.AddField("bucketNumber", TechMgr.Analytics.m_autoDb.bucketNumber);

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("X-Rentelor-API-Key", OGKey.OGAnalyticsApiKey);

        // Sampling setups use the v2 path, others the v1 path.
        string url = OGKey.EnableSamplingUser ?
        OGKey.OGAnalyticsUrl + "/v2/api/buffer/put" :
        OGKey.OGAnalyticsUrl + "/1/api/buffer/put";

        if (m_logEnabled)
            Debug.Log("[OGAnalytics].PostDataToServer: Posting data to [" + url + "], Json Document:\n" + MergeDbs(true));

        // Sends the form as a POST body with the API key from OGKey in a request header.
        WWW www = new WWW(url, form.data, headers);
        yield return www;

        // Success means the body is exactly "success"; any other text, including an error, is only
        // logged.
        if (www.text == updateSuccessRespondMsg)
        {
            if (m_logEnabled)
                Debug.Log("[OGAnalytics].PostDataToServer: Posting data now ... successful. Server responds: " + www.text);
        }
        else
        {
            if (m_logEnabled)
                Debug.Log("[OGAnalytics].PostData: error = " + www.error + ", text = " + www.text);
        }
        www.Dispose();

        // Runs after success and failure alike, so a failed upload still counts and still restarts
        // the sampling cooldown.
        isPostingData = false;
        m_autoDb.numOfTimesDataUploaded++;
        lastPostDataInAccumSecond = TechMgr.Stats.AccumAppTimeInSeconds;
    }

    public override void _RegisterBackdoor()
    {
        if (OGKey.EnableAllTech == false || OGKey.EnableOGAnalytics == false)
            return;

        TechMgr.Backdoor.AddTitle("[ OGAnalytics ]");

        // The callback changes playerName in memory only; it reaches disk with the next save of
        // the store.
        TechMgr.Backdoor.AddInputField("Enter Player Name", TechMgr.Analytics.m_autoDb.playerName,
            delegate (string name)
            {
                TechMgr.Analytics.m_autoDb.playerName = name;
            });

        TechMgr.Backdoor.AddButton("Enable/Disable Logs", delegate ()
        {
            // XOR with true flips the flag.
            LogEnabled ^= true;
            TechMgr.Backdoor.SetStatus("OGAnalytics Log Enabled = " + LogEnabled);
        });

        TechMgr.Backdoor.AddButton("Print Data (XML)", delegate ()
        {
            TechMgr.Datastore._PrintModelFromCache<AnalyticsAutoDB>();
        });

        TechMgr.Backdoor.AddButton("Print Data (Json)", delegate ()
        {
            // Prints the same merged JSON an upload would send, pretty-printed.
            Debug.Log(MergeDbs(true));
        });

        TechMgr.Backdoor.AddButton("Log Event", delegate ()
        {
            List<AnalyticsAutoDB.Event.Value> values = new List<AnalyticsAutoDB.Event.Value>();
            values.Add(new AnalyticsAutoDB.Event.Value("accumAppTimeInSeconds", (int)TechMgr.Stats.db.appTimeInSeconds));
            values.Add(new AnalyticsAutoDB.Event.Value("numOfSessions", TechMgr.Stats.db.numOfSessions));
            LogEvent("OGBackdoor_test", values);
        });

        TechMgr.Backdoor.AddButton("Log Event Once", delegate ()
        {
            List<AnalyticsAutoDB.Event.Value> values = new List<AnalyticsAutoDB.Event.Value>();
            values.Add(new AnalyticsAutoDB.Event.Value("accumAppTimeInSeconds", (int)TechMgr.Stats.db.appTimeInSeconds));
            values.Add(new AnalyticsAutoDB.Event.Value("numOfSessions", TechMgr.Stats.db.numOfSessions));
            LogEventOnce("OGBackdoor_once", values);
        });

        TechMgr.Backdoor.AddButton("Update Data", delegate ()
        {
            UpdateFieldsBeforeUploading();
        });

        TechMgr.Backdoor.AddButton("I'm defnitely not Robot!", delegate ()
        {
            ConfirmImNotRobot();
            Debug.Log("Cool, I'm sure you are not, so isn't me.");
        });

        TechMgr.Backdoor.AddButton("Post Data to GAE Buffer", delegate ()
        {
            PostDataToServer();
        });
    }
}
