/*
 * App statistics kept across runs (OGStatsDb): the user's guid, session count, accumulated app
 * time, whether the user is in the analytics sample, and how often rate-us was shown. Counts the
 * time of this run and raises onEverySecondDelegate once per second of it.
 */
using UnityEngine;

public class OGStats : BasePlugin
{
    public delegate void OnEverySecondDelegate(int appTimeInSeconds);
    public OnEverySecondDelegate onEverySecondDelegate;

    public OGStatsDb db;

    private float secondTimer;

    public float AppTimeInSeconds { get; private set; }

    public int AccumAppTimeInSeconds { get { return (int)db.appTimeInSeconds; } }

    public override void Init()
    {
        db = TechMgr.Datastore.GetModel<OGStatsDb>();

        if (string.IsNullOrEmpty(db.userGuid))
        {
            db.userGuid = System.Guid.NewGuid().ToString();
            db.isUserInSampleRange = Random.value < TechMgr.Remote.Config.OGAnalyticsSamplingProbability;
        }
        db.numOfSessions++;

        TechMgr.Datastore.SaveModelToDisk<OGStatsDb>();
    }

    void Update()
    {
        AppTimeInSeconds += Time.deltaTime;
        db.appTimeInSeconds += Time.deltaTime;

        secondTimer += Time.deltaTime;
        while (secondTimer >= 1f)
        {
            secondTimer -= 1f;
            if (onEverySecondDelegate != null)
                onEverySecondDelegate((int)AppTimeInSeconds);
        }
    }

    public override void _OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
            TechMgr.Datastore.SaveModelToDisk<OGStatsDb>();
    }
}

public class OGStatsDb
{
    public string userGuid;
    public int numOfSessions;
    public float appTimeInSeconds;
    public bool isUserInSampleRange;
    public int RateUsShowCount;
}
