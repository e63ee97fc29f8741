/*
 * Runs an in-game rate-us flow. It picks a prompt by the remote-configured mode (Incent, NonIncent
 * or Non5Star), shows it as a native alert, and on Yes plays a tutorial animation, marks a pending
 * thank-you and records the rating in a persisted OGRateUsDb. On No it may offer a feedback
 * prompt; the typed text is queued in the db and posted to a server by a coroutine that allows
 * only one post at a time. Init must run first, because it loads db and fills the texts that every
 * show path reads. On app resume it retries pending posts and shows the thank-you alert once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OGRateUs : BasePlugin, IOGRateUs
{
    public override void Init()
    {
        // Both switches must be on; otherwise nothing is loaded, so db stays null and later show
        // calls depend on the same switches to return early.
        if (!OGKey.EnableAllTech || !OGKey.EnableOGRateUs)
        {
            if (m_logEnabled)
            {
                Debug.Log("[OGRateUs] Init :: EnableAllTech or EnableOGRateUs == false");
            }
            return;
        }

        string sku = OGKey.Sku;
        string iOSAppId = OGKey.IOSAppId;
        string androidPackageName = OGKey.AndroidPackageName;
        string serverApiPath = OGKey.OGServerApiPath;
        int maxNumOfFeedbackPrompt = TechMgr.Remote.Config.OGRateUsMaxNumOfFeedbackPrompt;
        // string.Format puts the remote coin reward in place of {0} in each incent text, so a
        // format "Earn {0} coins!" with a reward of 50 gives "Earn 50 coins!". The non-incent and
        // Non5Star texts are used as stored.
        string askTitleIncent = string.Format(OGKey.OGRateUsAskTitleIncent, TechMgr.Remote.Config.OGRateUsIncentCoins);
        string askMessageIncent = string.Format(OGKey.OGRateUsAskMessageIncent, TechMgr.Remote.Config.OGRateUsIncentCoins);
        string thankTitleIncent = string.Format(OGKey.OGRateUsThankTitleIncent, TechMgr.Remote.Config.OGRateUsIncentCoins);
        string thankMessageIncent = string.Format(OGKey.OGRateUsThankMessageIncent, TechMgr.Remote.Config.OGRateUsIncentCoins);
        string askTitleNonIncent = OGKey.OGRateUsAskTitleNonIncent;
        string askMessageNonIncent = OGKey.OGRateUsAskMessageNonIncent;
        string thankTitleNonIncent = OGKey.OGRateUsThankTitleNonIncent;
        string thankMessageNonIncent = OGKey.OGRateUsThankMessageNonIncent;
        string askTitleNon5Star = OGKey.OGRateUsAskTitleNon5Star;
        string askMessageNon5Star = OGKey.OGRateUsAskMessageNon5Star;
        string thankTitleNon5Star = OGKey.OGRateUsThankTitleNon5Star;
        string thankMessageNon5Star = OGKey.OGRateUsThankMessageNon5Star;

        // Passes everything to the full overload, which holds the real setup.
        Init(sku, iOSAppId, androidPackageName, serverApiPath, maxNumOfFeedbackPrompt,
            askTitleIncent, askMessageIncent, thankTitleIncent, thankMessageIncent,
            askTitleNonIncent, askMessageNonIncent, thankTitleNonIncent, thankMessageNonIncent,
            askTitleNon5Star, askMessageNon5Star, thankTitleNon5Star, thankMessageNon5Star);
    }

    /// <summary>
    /// Copies every argument to a field, loads and migrates the saved db, creates the tutorial UI,
    /// then starts sending any feedback still pending from an earlier session.
    /// </summary>
    public void Init(
        string sku, string appleAppId, string androidPackageName, string serverApiPath, int maxNumOfFeedbackPrompt,
        string askTitleIncent, string askMessageIncent, string thankTitleIncent, string thankMessageIncent,
        string askTitleNonIncent, string askMessageNonIncent, string thankTitleNonIncent, string thankMessageNonIncent,
        string askTitleNon5Star, string askMessageNon5Star, string thankTitleNon5Star, string thankMessageNon5Star)
    {
        this.sku = sku;
        this.iOSAppId = appleAppId;
        this.androidPackageName = androidPackageName;
        this.serverApiPath = serverApiPath;
        this.maxNumOfFeedbackPrompt = maxNumOfFeedbackPrompt;

        this.askTitleIncent = askTitleIncent;
        this.askMessageIncent = askMessageIncent;
        this.thankTitleIncent = thankTitleIncent;
        this.thankMessageIncent = thankMessageIncent;

        this.askTitleNonIncent = askTitleNonIncent;
        this.askMessageNonIncent = askMessageNonIncent;
        this.thankTitleNonIncent = thankTitleNonIncent;
        this.thankMessageNonIncent = thankMessageNonIncent;

        this.askTitleNon5Star = askTitleNon5Star;
        this.askMessageNon5Star = askMessageNon5Star;
        this.thankTitleInNon5Star = thankTitleNon5Star;
        this.thankMessageNon5Star = thankMessageNon5Star;
        // Every show path and alert callback reads db, so it has to be loaded before any prompt
        // can appear.
        db = LoadDb();

        // On a repeated Init the existing tutorial is reused instead of creating another copy of
        // the prefab.
        if (tutorialController == null)
        {
            var uiPrefab = Resources.Load<GameObject>("OGRateUsTutorialPrefab");
            tutorialObject = Instantiate(uiPrefab);
            // Passing false keeps the prefab's local position, rotation and scale under this
            // plugin's transform.
            tutorialObject.transform.SetParent(transform, false);
            tutorialObject.SetActive(true);
            tutorialController = tutorialObject.GetComponentInChildren<OGRateUsTutorialController>();
        }
        if (tutorialController == null)
        {
            Debug.LogError("[OGRateUs] Failed to initialize Tutorial Script. (this.tutorialScript==null)");
        }
        else
        {
            if (m_logEnabled)
            {
                Debug.Log("[OGRateUs] Init successful!\n(TutorialScript initialized too)\n\n");
            }
        }

        // Retries feedback that an earlier session queued but never posted.
        StartCoroutine(SendPendingFeedbackCoroutine());
    }

    // Tutorial
    private GameObject tutorialObject;
    private OGRateUsTutorialController tutorialController;

    private string sku;
    private string serverApiPath;
    private string iOSAppId;
    private string androidPackageName;
    private string askTitleNon5Star;
    private string askMessageNon5Star;
    private string thankTitleInNon5Star;
    private string thankMessageNon5Star;
    private string askTitleNonIncent;
    private string askMessageNonIncent;
    private string thankTitleNonIncent;
    private string thankMessageNonIncent;
    private string askTitleIncent;
    private string askMessageIncent;
    private string thankTitleIncent;
    private string thankMessageIncent;
    /// <summary>
    /// Fired after the rate alert closes. isYes is false only for button index 0, and isIncent
    /// reports the mode of the prompt that was shown.
    /// </summary>
    public delegate void OnRateUsAlertClosedDelegate(bool isYes, bool isIncent);
    public OnRateUsAlertClosedDelegate onRateUsAlertClosedDelegate { get; set; }

    public delegate void OnRateUsAlertShownDelegate();
    public OnRateUsAlertShownDelegate onRateUsAlertShownDelegate { get; set; }

    public delegate void OnRateUsTutorialClosedDelegate();
    public OnRateUsTutorialClosedDelegate onRateUsTutorialClosedDelegate { get; set; }

    /// <summary>
    /// Mode of the most recent prompt in this session, read by the dismiss callback and by the
    /// thank-you on resume.
    /// </summary>
    private bool isIncent;

    private OGRateUsDb db;
    /// <summary>
    /// Target schema version for LoadDb; stored dbs with a lower version are stepped up to it.
    /// </summary>
    private const int OGRateUsAppDsVersion = 1;
    /// <summary>
    /// Lets only one SendPendingFeedbackCoroutine post at a time.
    /// </summary>
    private bool isPerformingPost;
    private const string OGRateUsShowTimingIdentifier = "OGRateUsShowTimingId";
    private const string OGRateUsInReviewShowTimingIdentifier = "OGRateUsInReviewShowTimingId";
    private const string FeedbackPrefillMessage = "This game should've ...";

    /// <summary>
    /// Placeholder until Init replaces it with the remote value.
    /// </summary>
    private int maxNumOfFeedbackPrompt = 1;

    public void ShowRateUs()
    {
        if (!OGKey.EnableAllTech || !OGKey.EnableOGRateUs)
        {
            if (m_logEnabled)
            {
                Debug.Log("[OGRateUs] ShowRateUs :: EnableAllTech or EnableOGRateUs == false");
            }
            return;
        }

        // The mode string comes from remote config; ShowRateUsByMode ignores values it does not
        // know.
        ShowRateUsByMode(TechMgr.Remote.Config.OGRateUsMode);
    }

    //Display Rate us after showInAppTimeMinuteList(in minutes)
    public void ShowRateUsIfConditionOk(List<int> showInAppTimeMinuteList)
    {
        if (!OGKey.EnableAllTech || !OGKey.EnableOGRateUs)
        {
            if (m_logEnabled)
            {
                Debug.Log("[OGRateUs] ShowRateUs :: EnableAllTech or EnableOGRateUs == false");
            }
            return;
        }
        // A null or empty list falls back to showing after 8, 16 and 24 minutes of app time.
        showInAppTimeMinuteList = showInAppTimeMinuteList != null && showInAppTimeMinuteList.Count >= 1 ? showInAppTimeMinuteList : new List<int>() { 8, 16, 24 };
        // RateUsShowCount indexes the list. With the default list and a count of 1 the threshold
        // is 16 * 60 = 960 seconds; once the count reaches 3, this check ends all further prompts.
        if (showInAppTimeMinuteList.Count <= TechMgr.Stats.db.RateUsShowCount) { return; }
        if ((showInAppTimeMinuteList[TechMgr.Stats.db.RateUsShowCount] * 60) > TechMgr.Stats.AppTimeInSeconds) { return; }
        // The count rises before ShowRateUsByMode runs, so a slot is used up even when Incent mode
        // then declines because the reward was already given.
        TechMgr.Stats.db.RateUsShowCount++;
        ShowRateUsByMode(TechMgr.Remote.Config.OGRateUsMode);
    }

    private void ShowRateUsByMode(string mode)
    {
        // Incent is offered only until one incent rating is recorded; an unknown mode shows
        // nothing.
        if (mode == "Incent")
        {
            if (db.incentRatedCount > 0)
            {
                if (m_logEnabled)
                {
                    Debug.Log("[OGRateUs] ShowRateUsSystemPrompt :: Not prompting. Reason: [ User has received incent reward before. ]");
                }
                return;
            }

            ShowRateUsByCondition(true, TechMgr.Remote.Config.InReview);
        }
        else if (mode == "NonIncent")
        {
            ShowRateUsByCondition(false, TechMgr.Remote.Config.InReview);
        }
        else if (mode == "Non5Star")
        {
            // Non5Star always takes the in-review path in ShowRateUsByCondition.
            ShowRateUsByCondition(false, true);
        }
    }

    private IEnumerator ShowAlertToFeedbackCoroutine()
    {
        // Waits 0.2 seconds after the rate alert closes before the feedback alert is shown.
        yield return new WaitForSeconds(0.2f);
        ShowAlertToFeedback();
    }

    public void ShowAlertToFeedback()
    {
        if (!OGKey.EnableAllTech || !OGKey.EnableOGRateUs)
        {
            return;
        }

        // Counted before the alert appears. OnRateUsAlertDismissed compares this count with
        // maxNumOfFeedbackPrompt to cap how often feedback is offered.
        db.numOfFeedbackPrompt++;
        TechMgr.NativeHelper.ShowAlert("Help us improve?",
                "Is there anything we can do to make this game more fun?", "No", "Yes!", OnFeedbackAlertDismissed);
    }

    private void ShowRateUsByCondition(bool isIncent, bool isInReview)
    {
        // Stored so that the dismiss callback and the resume thank-you know which kind of prompt
        // was answered.
        this.isIncent = isIncent;

        if (onRateUsAlertShownDelegate != null)
        {
            if (LogEnabled)
            {
                Debug.Log("<<<<< [CALLBACK OGRateUs] OnRateUsTutorialShown called - Shown");
            }
            onRateUsAlertShownDelegate();
        }

        // The in-review path uses the Non5Star texts and returns before any counter is updated or
        // the db is saved.
        if (isInReview)
        {
            TechMgr.NativeHelper.ShowAlert(askTitleNon5Star, askMessageNon5Star, "Later", "Rate Us!", OnRateUsAlertDismissed);
            return;
        }

        if (isIncent)
        {
            TechMgr.NativeHelper.ShowAlert(askTitleIncent, askMessageIncent, "No", "Rate Us 5★", OnRateUsAlertDismissed);
            db.incentPromptedCount++;
            // Timestamps are accumulated app time in seconds, not wall-clock time.
            db.incentLastPromptedAppTimeSeconds = TechMgr.Stats.AccumAppTimeInSeconds;
        }
        else
        {
            TechMgr.NativeHelper.ShowAlert(askTitleNonIncent, askMessageNonIncent, "No", "Rate Us 5★", OnRateUsAlertDismissed);
            db.nonincentPromptedCount++;
            db.nonincentLastPromptedAppTimeSeconds = TechMgr.Stats.AccumAppTimeInSeconds;
        }
        // Writes the updated prompt counters to disk straight away.
        TechMgr.Datastore.SaveModelToDisk<OGRateUsDb>();
    }

    private void ShowTutorial()
    {
        tutorialController.ShowAnimation();
    }

    /// <summary>
    /// Fires the tutorial-closed callback, then opens the store page with both ids; NativeHelper
    /// receives both and chooses which to use.
    /// </summary>
    public void __OpenAppStore()
    {
        if (!OGKey.EnableAllTech || !OGKey.EnableOGRateUs)
        {
            return;
        }

        if (onRateUsTutorialClosedDelegate != null)
        {
            if (LogEnabled)
            {
                Debug.Log("<<<<< [CALLBACK OGRateUs] OnRateUsTutorialClosed called - Closed");
            }
            onRateUsTutorialClosedDelegate();
        }
        TechMgr.NativeHelper.OpenDeviceAppStore(iOSAppId, androidPackageName);

        if (m_logEnabled)
        {
            Debug.LogFormat("[OGRateUs] Opening App Store: appleAppId=[ {0} ], androidPackageName=[ {1} ]",
                iOSAppId, androidPackageName);
        }
    }

    private void OnRateUsAlertDismissed(int buttonIndex)
    {
        bool isYes = false;
        // Index 0 is the first button ("No" or "Later"); any other index counts as Yes.
        if (buttonIndex == 0)
        {
            // No
            if (db.numOfFeedbackPrompt < maxNumOfFeedbackPrompt && db.numOfFeedback == 0)
            {
                StartCoroutine(ShowAlertToFeedbackCoroutine());
            }
            isYes = false;
        }
        else
        {
            // Yes
            ShowTutorial();
            // The thank-you is not shown here; it waits for the next app resume.
            db.isPendingThankYou = true;
            // A Yes given while InReview is on is counted as non-incent, so the incent-once rule
            // in ShowRateUsByMode does not fire for it.
            if (isIncent && !TechMgr.Remote.Config.InReview)
            {
                db.incentRatedCount++;
                db.incentLastRatedAppTimeSeconds = TechMgr.Stats.AccumAppTimeInSeconds;
            }
            else
            {
                db.nonincentRatedCount++;
                db.nonincentLastRatedAppTimeSeconds = TechMgr.Stats.AccumAppTimeInSeconds;
            }
            TechMgr.Datastore.SaveModelToDisk<OGRateUsDb>();
            isYes = true;
        }
        // Fires on both branches, after the counters have been saved on Yes.
        if(onRateUsAlertClosedDelegate != null)
        {
            if (LogEnabled)
            {
                Debug.Log("<<<<< [CALLBACK OGRateUs] OnRateUsAlertClosed called - isYes="+ isYes+", isIncent="+isIncent);
            }
            onRateUsAlertClosedDelegate(isYes, isIncent);
        }
    }

    private void OnFeedbackAlertDismissed(int buttonIndex)
    {
        // Index 1 is the "Yes!" button; "No" just closes the alert.
        if (buttonIndex == 1)
        {
            // Yes
            TechMgr.NativeHelper.OpenKeyboard(FeedbackPrefillMessage, OnKeyboardDone, TouchScreenKeyboardType.Default,
                true, true, false, false, string.Empty);
        }
    }

    private void OnKeyboardDone(string comment)
    {
        // Text that is only whitespace, or the unchanged prefill, is not sent.
        if (comment.Trim().Length == 0 || comment.Trim() == FeedbackPrefillMessage)
        {
            // 意見
            if (m_logEnabled)
            {
                Debug.Log("Feedback is empty, feedback will NOT be sent to server.");
            }
        }
        else
        {
            // 意見
            TechMgr.NativeHelper.ShowAlert("Feedback Sent!", "Thank you for your kind feedbacks! We will work on these suggestions as soon as we can!", "OK", null);

            PostFeedbackToOGServer(comment);
        }
    }

    private void SayThankYouOnAppResume()
    {
        StartCoroutine(SayThankYouOnAppResumeCoroutine());
    }

    private IEnumerator SayThankYouOnAppResumeCoroutine()
    {
        // Without Init having run there is nothing to say thanks for.
        if (serverApiPath == null || db == null)
        {
            yield break;
        }

        // Waits half a second after resume before showing the alert.
        yield return new WaitForSeconds(0.5f);

        if (db.isPendingThankYou)
        {
            // The flag is cleared before showing, so each Yes leads to at most one thank-you.
            db.isPendingThankYou = false;
            // The texts follow the InReview setting and the in-memory isIncent of the last prompt.
            if (!TechMgr.Remote.Config.InReview)
            {
                if (isIncent)
                {
                    TechMgr.NativeHelper.ShowAlert(thankTitleIncent, thankMessageIncent, "Got it!", null);
                }
                else
                {
                    TechMgr.NativeHelper.ShowAlert(thankTitleNonIncent, thankMessageNonIncent, "Got it!", null);
                }
            }
            else
            {
                TechMgr.NativeHelper.ShowAlert(thankTitleInNon5Star, thankMessageNon5Star, "Got it!", null);
            }
        }
    }

    private OGRateUsDb LoadDb()
    {
        OGRateUsDb db = TechMgr.Datastore.GetModel<OGRateUsDb>();

        // Steps the stored version up to OGRateUsAppDsVersion. A db stored at version 0 hits case
        // 0, which changes nothing, is bumped to 1, and the loop ends.
        for (; db.OGRateUsDbDsVersion < OGRateUsAppDsVersion; db.OGRateUsDbDsVersion++)
        {
            switch (db.OGRateUsDbDsVersion)
            {
                case 0:
                    break;
                default:
                    db.OGRateUsDbDsVersion = 1;
                    break;
            }
        }

        // Save to disk
        TechMgr.Datastore.SaveModelToDisk<OGRateUsDb>();

        if (m_logEnabled)
        {
            OGTechUtil.ConvertObjectToXmlString(db, "OGRateUs Db", true);
        }

        return db;
    }

    private void PostFeedbackToOGServer(string comment)
    {
        // Only the newest comment is kept, while the pending count grows once per submission.
        db.numOfFeedback++;
        db.comments = comment;
        db.numOfPendingFeedbacksToServer++;
        // If a post is already running this call returns at once, and the running loop picks up
        // the higher count.
        StartCoroutine(SendPendingFeedbackCoroutine());
    }

    private IEnumerator SendPendingFeedbackCoroutine()
    {
        if (isPerformingPost)
        {
            yield break;
        }

        // The flag is set before the loop so that calls made while waiting on the network return
        // early.
        isPerformingPost = true;
        if (serverApiPath == null || db == null)
        {
            yield break;
        }

        // Loops until every counted submission has been covered by a successful post.
        while (db.numOfPendingFeedbacksToServer > 0)
        {
            if (m_logEnabled)
            {
                Debug.Log("[OGRateUs] PostFeedbackToOGServer () :: Post feedback to OGSERVER ... [ START ]");
            }

            // Demarcating the range of pending feedbacks in this chunk of process
            int numOfFeedbacks = db.numOfPendingFeedbacksToServer;
            // Each post sends only the newest stored comment, whatever the pending count is.
            string url = serverApiPath + "/rate-us/feedback";

            string comment = db.comments;
            // Keeps the last 32760 characters; a 40000-character comment loses its first 7240.
            if (comment.Length > 32760)
            {
                comment = comment.Substring(comment.Length - 32760);
            }
            // Escaped before being added to the form.
            comment = System.Uri.EscapeDataString(comment);

            WWWForm form = new WWWForm();
            form.AddField("sku", sku);
            if (comment == null)
            {
                comment = "No Comment";
            }
            form.AddField("comment", comment);
            // Copies the form's own headers and adds the API key, so the request keeps the form's
            // content type.
            var headers = new Dictionary<string, string>(form.headers);
            headers["api_key"] = OGKey.OGServerApiKey;

            if (m_logEnabled)
            {
                Debug.LogFormat("[OGRateUs] Posting to url=[ {0} ], sku=[ {1} ], comment=[ {2} ]", url, sku, comment);
            }

            using (WWW www = new WWW(url, form.data, headers))
            {
                // Suspends the coroutine until the request has finished.
                yield return www;
                // On an error the loop stops and the pending count is kept, so the next resume,
                // new feedback or Init tries again.
                if (!string.IsNullOrEmpty(www.error))
                {
                    if (m_logEnabled)
                    {
                        Debug.LogWarning("[OGRateUs] SendPendingFeedbackCoroutine - www.error = " + www.error);
                    }
                    isPerformingPost = false;
                    yield break;
                }
                else
                {
                    // Only the count read before the request is removed, so feedback added while
                    // waiting keeps the count above zero and is posted in another round.
                    db.numOfPendingFeedbacksToServer -= numOfFeedbacks;
                    if (m_logEnabled)
                    {
                        Debug.Log("[OGRateUs] PostFeedbackToOGServer () :: Post feedback to OGSERVER ... SUCCESS [ DONE ], Server Response: " + www.text);
                    }
                }
            }
        }
        // Waits one frame before clearing the single-post flag.
        yield return null;
        isPerformingPost = false;
    }

    /// <summary>
    /// Debug-menu helpers. The plain ones force the normal texts by passing isInReview false.
    /// </summary>
    private void _ShowIncentRateUs()
    {
        ShowRateUsByCondition(true, false);
    }

    private void _ShowNonincentRateUs()
    {
        ShowRateUsByCondition(false, false);
    }

    private void _ShowFeedback()
    {
        ShowAlertToFeedback();
    }

    private void _ShowTutorial()
    {
        ShowTutorial();
    }

    /// <summary>
    /// "With conditions" applies the incent-once rule and then shows the in-review Non5Star texts,
    /// because isInReview is passed as true.
    /// </summary>
    private void _ShowIncentRateUsWithConditions()
    {
        if (db.incentRatedCount > 0)
        {
            if (m_logEnabled)
            {
                Debug.Log("[OGRateUs] ShowRateUsSystemPrompt :: Not prompting. Reason: [ User has received incent reward before. ]");
            }
            return;
        }

        ShowRateUsByCondition(true, true);
    }

    private void _ShowNonIncentRateUsWithConditions()
    {
        ShowRateUsByCondition(false, true);
    }

    private void _ClearData()
    {
        // Removes only the saved model from disk; the db already loaded in memory is left as it
        // is.
        TechMgr.Datastore.__DeleteModelFromDisk<OGRateUsDb>();

        if (m_logEnabled)
        {
            Debug.Log("[OGRateUs] ClearData() :: Completed!");
        }
        TechMgr.Backdoor.SetStatus("[OGRateUs] Data Cleared!");
    }

    /// <summary>
    /// Adds the plugin's buttons to the debug menu when both switches are on.
    /// </summary>
    public override void _RegisterBackdoor()
    {
        if (!OGKey.EnableAllTech || !OGKey.EnableOGRateUs)
        {
            return;
        }

        TechMgr.Backdoor.AddTitle("[ OGRateUs ]");

        TechMgr.Backdoor.AddButton("Enable/Disable Logs", delegate ()
        {
            m_logEnabled = !m_logEnabled;
            TechMgr.Backdoor.SetStatus("RateUs Log Enabled = " + m_logEnabled);
        });

        // Follows the same branching as ShowRateUsByMode, without the show-count schedule.
        TechMgr.Backdoor.AddButton("Show Current RateUs", () =>
        {
            if (TechMgr.Remote.Config.OGRateUsMode == "Incent")
            {
                if (db.incentRatedCount > 0)
                {
                    if (m_logEnabled)
                    {
                        Debug.Log("[OGRateUs] ShowRateUsSystemPrompt :: Not prompting. Reason: [ User has received incent reward before. ]");
                    }
                    return;
                }

                ShowRateUsByCondition(true, TechMgr.Remote.Config.InReview);
            }
            else if (TechMgr.Remote.Config.OGRateUsMode == "NonIncent")
            {
                ShowRateUsByCondition(false, TechMgr.Remote.Config.InReview);
            }
            else if (TechMgr.Remote.Config.OGRateUsMode == "Non5Star")
            {
                ShowRateUsByCondition(false, true);
            }
        });
        TechMgr.Backdoor.AddButton("Show Incent", _ShowIncentRateUs);
        TechMgr.Backdoor.AddButton("Show Incent (with conditions)", _ShowIncentRateUsWithConditions);
        TechMgr.Backdoor.AddButton("Show Non-Incent", _ShowNonincentRateUs);
        TechMgr.Backdoor.AddButton("Show Non-Incent (with conditions)", _ShowNonIncentRateUsWithConditions);
        TechMgr.Backdoor.AddButton("Feedback", _ShowFeedback);
        // These bind methods of the tutorial controller created in Init.
        TechMgr.Backdoor.AddButton("Show Android Tutorial", tutorialController.ShowAndroidAnimation);
        TechMgr.Backdoor.AddButton("Show IOS Tutorial", tutorialController.ShowIOSAnimation);
        TechMgr.Backdoor.AddSpacing();
        TechMgr.Backdoor.AddButton("Reset Data", _ClearData);
    }

    public override void _OnApplicationPause(bool pauseStatus)
    {
        // Resume handling is skipped in the editor.
        if (Application.isEditor || !OGKey.EnableAllTech || !OGKey.EnableOGRateUs)
        {
            return;
        }

        // pauseStatus is false when the app returns to the foreground; only that case does
        // anything.
        if (pauseStatus)
        {
            // Do nothing
        }
        else
        {
            // Retries posting pending feedback, then shows any pending thank-you.
            StartCoroutine(SendPendingFeedbackCoroutine());
            SayThankYouOnAppResume();
        }
    }
}

/// <summary>
/// Persisted state of the rate-us flow, read through TechMgr.Datastore and saved after each prompt
/// or rating.
/// </summary>
public class OGRateUsDb
{
    /// <summary>
    /// Schema version that LoadDb raises to OGRateUsAppDsVersion.
    /// </summary>
    public int OGRateUsDbDsVersion;

    public int incentPromptedCount;
    /// <summary>
    /// Accumulated app time in seconds at the last incent prompt.
    /// </summary>
    public int incentLastPromptedAppTimeSeconds;
    public int incentRatedCount;
    public int incentLastRatedAppTimeSeconds;

    public int nonincentPromptedCount;
    public int nonincentLastPromptedAppTimeSeconds;
    public int nonincentRatedCount;
    public int nonincentLastRatedAppTimeSeconds;

    /// <summary>
    /// Any value above zero stops further feedback offers after a No.
    /// </summary>
    public int numOfFeedback;
    public int numOfFeedbackPrompt;
    public bool isPendingThankYou;
    /// <summary>
    /// Holds only the latest submitted comment.
    /// </summary>
    public string comments;
    /// <summary>
    /// Submissions not yet confirmed by a successful post; reduced by the count read at the start
    /// of each post.
    /// </summary>
    public int numOfPendingFeedbacksToServer;
}
