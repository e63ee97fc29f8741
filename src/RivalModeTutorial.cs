/*
 * The practice shown on the first play of the rival mode. After the "I'm ready" tap the rival
 * serves practice rallies; a miss counts a retry and serves again, and PassReturnCount returns pass
 * it, after which the scene enters the match. While it runs it takes the core's lose and from-ball
 * callbacks from the scene, whose own ones start the match's lose and win sequences, and hands
 * them back when it ends or is hidden.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RivalModeTutorial : MonoBehaviour
{
    public Text TutorialText;
    public Text ImReadyText;
    public Image ImReadyBtnImage;

    public int PassReturnCount = 3;

    Core core;
    RivalModeScene scene;
    int returnCount;
    bool isCallbacksTaken;

    public void Init(Core core, RivalModeBridge bridge, RivalModeModel model, RivalModeScene scene)
    {
        this.core = core;
        this.scene = scene;
        model.Init();
        model.LoadLevelProb(0);

        core.Lose_Delegate -= scene.Lose;
        core.Set_FromBall_Delegate -= scene.SetFromBall;
        core.Lose_Delegate += OnLose;
        core.Set_FromBall_Delegate += OnFromBall;
        isCallbacksTaken = true;

        TechMgr.Datastore.GameDb.isTutorialStart = true;
        TechMgr.Datastore.SaveGameDbToDisk();

        TutorialText.text = "Tap left or right to hit the ball back " + PassReturnCount + " times!";
        ImReadyText.text = "I'm ready";
        ImReadyBtnImage.gameObject.SetActive(true);
    }

    public void OnImReadyClick()
    {
        TechMgr.Datastore.GameDb.isImReadyClick = true;
        ImReadyText.text = string.Empty;
        ImReadyBtnImage.gameObject.SetActive(false);
        Serve();
    }

    void Serve()
    {
        core.StopRun();
        core.SequenceState = Core.SequenceStates.From;
        core.ManASwingSequenceTmp = core.NormalSwingSequence;
        core.TableImage.sprite = core.NormalTableSprite;
        core.ManACurPos = "A1";
        core.ManBCurPos = "B1";
        core.ManAHitPos = "A1";
        core.ManAImage.enabled = true;
        core.ManBImage.enabled = true;
        core.ManBFirstLookImage.enabled = false;
        scene.RoundCount = 0;
        scene.TouchBlockEnable(false);
        scene.ShowHitBtn(1);
        core.StartRun(false);
    }

    /// <summary>
    /// The rival's return in practice: the ball comes back at a practice pace to a random side,
    /// until enough returns pass the tutorial and the rival misses.
    /// </summary>
    void OnFromBall()
    {
        returnCount++;
        core.ManBCurPos = core.ManBNextPos;
        if (returnCount >= PassReturnCount)
        {
            core.SequenceState = Core.SequenceStates.ManBLose;
            core.ChangeTrailImage("Lose-" + core.ManAHitPos + "-" + core.ManBNextPos + " Image");
            core.ChangeSequence("Lose-" + core.ManAHitPos + "-" + core.ManBNextPos + " Image");
            StartCoroutine(Pass());
            return;
        }
        TutorialText.text = "Nice! " + returnCount + " / " + PassReturnCount;
        core.SequenceState = Core.SequenceStates.From;
        Core.ManStandingInfo standing = core.ManStandingInfoList_Normal.Find(x => x.From == core.ManBCurPos);
        core.ManAHitPos = Random.Range(0, 2) == 0 ? standing.ToLeft : standing.ToRight;
        core.ChangeTrailImage("From-" + core.ManBCurPos + "-" + core.ManAHitPos + " Image");
        core.ChangeSequence("From-" + core.ManBCurPos + "-" + core.ManAHitPos + " Image");
        core.SetFromBallFrameInterval(0.03f);
    }

    void OnLose()
    {
        TechMgr.Datastore.GameDb.Tutorial_RetryCount++;
        returnCount = 0;
        StartCoroutine(Retry());
    }

    IEnumerator Retry()
    {
        yield return new WaitForSeconds(0.5f);
        switch (core.MissHitInfo)
        {
            case Core.MissHitState.TooEarly:
                TutorialText.text = "Tap too early! Try again.";
                break;
            case Core.MissHitState.WrongSide:
                TutorialText.text = "Wrong side! Try again.";
                break;
            default:
                TutorialText.text = "Tap too late! Try again.";
                break;
        }
        yield return new WaitForSeconds(1f);
        Serve();
    }

    IEnumerator Pass()
    {
        TutorialText.text = "Well done!";
        TechMgr.Datastore.GameDb.isTutorialPass = true;
        TechMgr.Datastore.SaveGameDbToDisk();
        GiveBackCallbacks();
        yield return new WaitForSeconds(1.5f);
        core.StopRun();
        core.ResetOnLeaveScene();
        scene.Reset_EnterGame();
        Destroy(gameObject);
    }

    void GiveBackCallbacks()
    {
        if (!isCallbacksTaken)
            return;
        isCallbacksTaken = false;
        core.Lose_Delegate -= OnLose;
        core.Set_FromBall_Delegate -= OnFromBall;
        core.Lose_Delegate += scene.Lose;
        core.Set_FromBall_Delegate += scene.SetFromBall;
    }

    /// <summary>
    /// Leaving the scene mid-practice hands the callbacks back, so the scene can take them off as it
    /// disables; the next visit starts a new practice.
    /// </summary>
    void OnDisable()
    {
        if (core == null)
            return;
        GiveBackCallbacks();
        Destroy(gameObject);
    }
}
