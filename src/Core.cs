/*
 * Runs one rally of the match as a chain of coroutines that share state through the fields of this
 * component. StartRun launches BallTrailAnim. It can first play the tweened READY and FIGHT
 * banners, then animates the opponent's toss and serve, and then steps frame by frame through the
 * active ball-trail sprite sequence in a From, To and Lose state machine. ManASwing runs
 * ManASwingAnim, which judges the player's swing against the hit window and the position strings
 * and raises IsHitBack; the trail loop reads that flag to switch to the To state, and ManBMove
 * then moves and swings the opponent near the end of a To trail. Trail images and their frame
 * markers come from name-keyed lookups that Init builds, and Init must run before StartRun.
 * Outside callers steer the rally through the delegates, the position strings and the
 * frame-interval setters, and ResetOnLeaveScene stops everything and restores the starting state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Core : MonoBehaviour
{
    public GameObject ManBGroup;

    public Image TableImage;
    public Image ManAImage;
    public Image ManAA3Image;
    public Image ManBImage;
    public Image ManBB3Image;
    public Image ManBFirstLookImage;
    public Image ReadyImage;
    public Image FightImage;
    public Image ManAWinLoseImage;
    public Image ManBWinLoseImage;
    public Image ManASurpriseImage;
    public Image ManBSurpriseImage;
    public Image HitOnTableNotificationImage;

    public Text ManBNameText;
    public Text ReadyText;
    public Text FightText;

    public Text MissHitInfoText;
    /// <summary>
    /// The Tmp arrays and image hold the sequences in use right now. BallTrailAnim,
    /// ChangeTrailImage and ChangeSequence swap them between the Normal set, the Black set and the
    /// trail lookups, and every swing coroutine reads them at run time.
    /// </summary>
    [Header("Tmp")]
    public Sprite[] ManASwingSequenceTmp;
    public Sprite[] ManAA3SwingSequenceTmp;
    public Sprite[] ManBSwingSequenceTmp;
    public Sprite[] ManBB3SwingSequenceTmp;

    public Sprite[] BallTrailSequenceTmp;
    /// <summary>
    /// Only one trail image is shown at a time. ChangeTrailImage hides this one before pointing the
    /// field at the next, and the field may still be null before the first serve, which is why
    /// BallTrailAnim and ResetOnLeaveScene check it.
    /// </summary>
    public Image BallTrailImageTmp;
    

    [Header("Normal Mode")]
    public Sprite NothingSprite;
    public Sprite NormalWinSprite;
    public Sprite NormalLoseSprite;
    public Sprite NormalTableSprite;

    public Sprite[] TossBallTrialSequence;
    public Sprite[] ManBTossBallSequence;
    public Sprite[] NormalSwingSequence;
    public Sprite[] NormalA3SwingSequence;
    public Sprite[] NormalB3SwingSequence;
    public Image TossBallTrailImage;

    [Header("Black Mode")]
    public Sprite[] BlackSwingSequence;
    public Sprite[] BlackA3SwingSequence;
    public Sprite[] BlackB3SwingSequence;
    public Sprite BlackTableSprite;
    public Sprite BlackManWinSprite;
    public Sprite BlackManLoseSprite;

    public bool IsBallFromLeft;
    public bool IsFromSequence;
    /// <summary>
    /// Open only inside the hit window of a From trail or the serve. A counted swing closes it at
    /// once, so one return cannot count twice.
    /// </summary>
    public bool IsAbleToHitBack;
    /// <summary>
    /// A one-shot signal between coroutines: ManASwingAnim sets it on a good swing, and
    /// BallTrailAnim clears it when it switches to the To state.
    /// </summary>
    public bool IsHitBack;
    /// <summary>
    /// Raised for the whole length of a player swing animation and lowered when that animation
    /// ends.
    /// </summary>
    public bool IsInSwingColddown;
    public bool IsSwingHard;
    /// <summary>
    /// When true, both ManBSwing and ManBSwingHard play only their first six frames at a slower
    /// step and leave the sprite on the sixth.
    /// </summary>
    public bool IsManBLoseAtThisRound;
    /// <summary>
    /// Every coroutine here polls this flag and waits frame by frame while it is true.
    /// </summary>
    public bool IsGamePause;
    public bool WillReadyFightShow;

    public SequenceStates SequenceState;

    /// <summary>
    /// Positions are compared as plain strings. A return counts only when ManACurPos equals
    /// ManAHitPos, and the lose trail name is built from ManBCurPos and ManAHitPos.
    /// </summary>
    public string ManAHitPos;
    public string ManACurPos;
    public string ManBCurPos;
    public string ManBNextPos;

    public MissHitState MissHitInfo = MissHitState.None;
    /// <summary>
    /// Frame counter of the trail shown by the main loop of BallTrailAnim. It restarts at 0
    /// whenever the trail changes, and ManASwingAnim also reads it to classify misses and to time
    /// an A3 return.
    /// </summary>
    int curSpriteIndex;

    /// <summary>
    /// Keyed by GameObject name, which doubles as the trail name passed to ChangeTrailImage and
    /// ChangeSequence; Init fills these lookups once.
    /// </summary>
    Dictionary<string, BallTrail_From> FromBallDict = new Dictionary<string, BallTrail_From>();
    Dictionary<string, BallTrail_To> ToBallDict = new Dictionary<string, BallTrail_To>();
    Dictionary<string, BallTrail_Lose> LoseBallDict = new Dictionary<string, BallTrail_Lose>();

    bool IsInit;

    /// <summary>
    /// Optional callbacks, each null-checked before it is called. The To callback fires after a
    /// return, From when a To trail ends, Lose on a miss, and the two table-touch callbacks on
    /// their marker frames.
    /// </summary>
    public Set_FromBall_Event Set_FromBall_Delegate;
    public Set_ToBall_Event Set_ToBall_Delegate;
    public Lose_Event Lose_Delegate;
    public Win_Event Win_Delegate;
    public Touch_ManA_Table_Event Touch_ManA_Table_Delegate;
    public Touch_ManB_Table_Event Touch_ManB_Table_Delegate;

    public delegate void Set_FromBall_Event();
    public delegate void Set_ToBall_Event();
    public delegate void Lose_Event();
    public delegate void Win_Event();
    public delegate void Touch_ManA_Table_Event();
    public delegate void Touch_ManB_Table_Event();

    /// <summary>
    /// Frame markers of the active From trail, copied from its BallTrail_From entry by
    /// ChangeSequence. hitBackStartFrame and hitBackEndFrame also bound the hit window of the
    /// opening serve.
    /// </summary>
    public int hitBackStartFrame;
    public int hitBackEndFrame;
    public int changeToLoseSequenceFrame;
    public int touchManATableFrame;
    public int touchManBTableFrame;

    /// <summary>
    /// A WaitForSeconds keeps the duration it was built with, so the setters below replace these
    /// cached objects rather than change them. Caching them avoids a new allocation on every frame.
    /// </summary>
    WaitForSeconds BallTrailFrameInterval = new WaitForSeconds(0.023f);
    WaitForSeconds ManBSwingAnimDelay = new WaitForSeconds(0.04f);
    WaitForSeconds LoseBallTrailAnimDelay = new WaitForSeconds(0.03f);
    WaitForSeconds ToBallTrailAnimDelay = new WaitForSeconds(0.023f);
    WaitForSeconds FromBallTrailAnimDelay = new WaitForSeconds(0.023f);
    WaitForEndOfFrame WaitForEndOfFrameDelay = new WaitForEndOfFrame();

    /// <summary>
    /// Float copies of the To and From intervals. ToBallFrameInterval paces the hard and B3
    /// opponent swings, which keeps them in step with the To trail.
    /// </summary>
    float ToBallFrameInterval = 0.023f;
    float FromBallFrameInterval = 0.023f;

    public int curSpriteIndex_Getter { get { return curSpriteIndex; } }

    /// <summary>
    /// Each row pairs one From position with a ToLeft position and a ToRight position.
    /// </summary>
    public class ManStandingInfo
    {
        public string From;
        public string ToLeft;
        public string ToRight;
    }

    public List<ManStandingInfo> ManStandingInfoList_Normal = new List<ManStandingInfo>()
    {
        new ManStandingInfo{ From = "A1", ToLeft = "B1", ToRight = "B1"},
        new ManStandingInfo{ From = "A2", ToLeft = "B1", ToRight = "B1"},
        new ManStandingInfo{ From = "B1", ToLeft = "A1", ToRight = "A2"},
    };

    public List<ManStandingInfo> ManStandingInfoList_Galaxy = new List<ManStandingInfo>()
    {
        new ManStandingInfo{ From = "A1", ToLeft = "B2", ToRight = "B1"},
        new ManStandingInfo{ From = "A2", ToLeft = "B3", ToRight = "B1"},
        new ManStandingInfo{ From = "A3", ToLeft = "B3", ToRight = "B1"},
        new ManStandingInfo{ From = "B1", ToLeft = "A1", ToRight = "A2"},
        new ManStandingInfo{ From = "B2", ToLeft = "A1", ToRight = "A3"},
        new ManStandingInfo{ From = "B3", ToLeft = "A1", ToRight = "A3"},
    };

    
    /// <summary>
    /// Builds the three trail lookups from every BallTrail_From, BallTrail_To and BallTrail_Lose
    /// found in the loaded scenes. FindObjectsOfType skips inactive objects, so only active trails
    /// are registered. The IsInit guard makes later calls skip the scan and only reset the player
    /// swing sequence to the normal set.
    /// </summary>
    public void Init()
    {
        if(!IsInit)
        {
            
            BallTrail_From[] ballTrails_Froms = FindObjectsOfType<BallTrail_From>();
            BallTrail_To[] ballTrails_Tos = FindObjectsOfType<BallTrail_To>();
            BallTrail_Lose[] ballTrails_Loses = FindObjectsOfType<BallTrail_Lose>();
            for (int i = 0; i < ballTrails_Froms.Length; i++)
            {
                // Dictionary.Add throws on a repeated key. Two trail objects with the same name
                // therefore stop Init with an exception before IsInit is set.
                FromBallDict.Add(ballTrails_Froms[i].gameObject.name, ballTrails_Froms[i]);
            }
            for (int i = 0; i < ballTrails_Tos.Length; i++)
            {
                ToBallDict.Add(ballTrails_Tos[i].gameObject.name, ballTrails_Tos[i]);
            }
            for (int i = 0; i < ballTrails_Loses.Length; i++)
            {
                LoseBallDict.Add(ballTrails_Loses[i].gameObject.name, ballTrails_Loses[i]);
            }
           
            IsInit = true;
        }

        ManASwingSequenceTmp = NormalSwingSequence;
    }

    /// <summary>
    /// Steps through the toss sprites at 0.05 s each. A pause holds the current sprite on screen,
    /// and the full 0.05 s wait still follows once play resumes.
    /// </summary>
    public IEnumerator ManBTossBallAnim()
    {
        int index = 0;
        while (index < ManBTossBallSequence.Length)
        {
            ManBImage.sprite = ManBTossBallSequence[index];
            while (IsGamePause)
            {
                yield return WaitForEndOfFrameDelay;
            }

            yield return new WaitForSeconds(0.05f);

            index++;
        }
    }

    /// <summary>
    /// Plays one rally from the countdown to a lost point. It resets the round to the normal sprite
    /// sets, runs the serve on hard-coded trail names, and then loops over curSpriteIndex until a
    /// Lose trail ends.
    /// </summary>
    IEnumerator BallTrailAnim()
    {
        IsManBLoseAtThisRound = false;
        ManASwingSequenceTmp = NormalSwingSequence;
        ManAA3SwingSequenceTmp = NormalA3SwingSequence;
        ManBSwingSequenceTmp = NormalSwingSequence;
        ManBB3SwingSequenceTmp = NormalB3SwingSequence;

        if(BallTrailImageTmp != null)
        {
            BallTrailImageTmp.sprite = NothingSprite;
        }

        curSpriteIndex = 0;
        MissHitInfo = MissHitState.None;

        // The banner runs entirely on chained LeanTween callbacks that do not check IsGamePause.
        // READY slides in for 0.4 s, rests 0.1 s and leaves. FIGHT starts 0.7 s after that point,
        // at 1.2 s, arrives at 1.5 s, and both banners are reset at 1.8 s. That all falls inside
        // the 1.5 + 0.5 s this coroutine waits before the toss.
        if (WillReadyFightShow)
        {
            ReadyImage.gameObject.SetActive(true);
            FightImage.gameObject.SetActive(true);
            LeanTween.delayedCall(0.1f, ()=> {
                LeanTween.alpha(ReadyImage.rectTransform, 1, 0.6f).setEase(LeanTweenType.easeOutSine);
                ReadyText.text = "READY";
                LeanTween.textAlpha(ReadyText.rectTransform, 1, 0.6f).setEase(LeanTweenType.easeOutSine);
            });
            LeanTween.moveLocalX(ReadyImage.gameObject, 0, 0.4f).setEase(LeanTweenType.easeOutSine).setOnComplete(()=> {
                LeanTween.delayedCall(0.1f, ()=> {
                    LeanTween.moveLocalX(ReadyImage.gameObject, -100f, 0.3f).setOnComplete(()=> {
                        LeanTween.moveLocalX(ReadyImage.gameObject, -2000f, 0.8f).setEase(LeanTweenType.easeOutSine);
                        LeanTween.alpha(ReadyImage.rectTransform, 0, 0.1f);
                        LeanTween.textAlpha(ReadyText.rectTransform, 0, 0.1f);
                    });

                    // FIGHT
                    LeanTween.delayedCall(0.7f, ()=> {
                        LeanTween.alpha(FightImage.rectTransform, 1f, 0.3f).setEase(LeanTweenType.easeOutSine);
                        LeanTween.textAlpha(FightText.rectTransform, 1f, 0.3f).setEase(LeanTweenType.easeOutSine);
                        LeanTween.moveLocalX(FightImage.gameObject, 0, 0.3f).setEase(LeanTweenType.easeOutQuint).setOnComplete(()=> {
                            LeanTween.delayedCall(0.3f, ()=> {
                                FightImage.color = OGGameUtil.HexToColor("FFFFFF00");
                                FightText.color = OGGameUtil.HexToColor("16161600");
                                // Both banners return to the same start position, so the next
                                // countdown can slide them in again.
                                ReadyImage.transform.localPosition = new Vector3(384f, 735f, 0f);
                                FightImage.transform.localPosition = new Vector3(384f, 735f, 0f);
                                ReadyImage.gameObject.SetActive(false);
                                FightImage.gameObject.SetActive(false);
                                LeanTween.textAlpha(ManBNameText.rectTransform, 0, 0.25f);
                            });
                        });
                    });
                });
            });
            yield return new WaitForSeconds(1.5f);
        }

        yield return new WaitForSeconds(0.5f);

        while (IsGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }
        // Started by name, so the toss runs alongside this coroutine instead of being awaited. The
        // serve trail below begins 0.2 s later.
        StartCoroutine("ManBTossBallAnim");

        while (IsGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }
        yield return new WaitForSeconds(0.2f);

        // The toss trail plays at 0.04 s per frame, and pause is checked only before and after it,
        // not between its frames.
        BallTrailImageTmp = TossBallTrailImage;
        BallTrailImageTmp.color = Color.black;
        BallTrailSequenceTmp = TossBallTrialSequence;
        BallTrailImageTmp.enabled = true;
        int index = 0;
        while (index < BallTrailSequenceTmp.Length)
        {
            BallTrailImageTmp.sprite = BallTrailSequenceTmp[index];
            yield return new WaitForSeconds(0.04f);
            index++;
        }

        while (IsGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }
        // The opponent's serve swing starts together with the first trail. ChangeTrailImage
        // switches the image that BallTrailImageTmp points at, and ChangeSequence then loads the
        // sprites and frame markers stored under the same name.
        StartCoroutine("ManBSwing");
        ChangeTrailImage("FirstBallTrail Image");
        ChangeSequence("FirstBallTrail Image");

        while (IsGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }
        

        // The serve runs on its own local index at 0.028 s per frame, and curSpriteIndex stays at
        // 0 during it. Example: with hitBackStartFrame 10 and hitBackEndFrame 18, the window opens
        // at frame 10 and the lose trail image appears at frame 16. At frame 18 the window closes,
        // and without a return the lose sprites are loaded and the main loop plays them from frame 0.
        index = 0;
            while (index < BallTrailSequenceTmp.Length)
            {
                BallTrailImageTmp.sprite = BallTrailSequenceTmp[index];
                if (index == hitBackStartFrame)
                {
                    IsAbleToHitBack = true;
                }
                if (index == hitBackEndFrame - 2)
                {
                    // The name follows the same Lose pattern as the main loop, fixed to B1 and A1,
                    // which are the positions ResetOnLeaveScene restores.
                    ChangeTrailImage("Lose-B1-A1 Image");
                }
                if (index == hitBackEndFrame)
                {
                    IsAbleToHitBack = false;
                    if (!IsHitBack)
                    {
                        SequenceState = SequenceStates.Lose;
                        ManAA3SwingSequenceTmp = BlackA3SwingSequence;
                        ManASwingSequenceTmp = BlackSwingSequence;
                        ManBB3SwingSequenceTmp = BlackB3SwingSequence;
                        ManBSwingSequenceTmp = BlackSwingSequence;
                        ChangeSequence("Lose-B1-A1 Image");
                        if (Lose_Delegate != null)
                            Lose_Delegate();

                        curSpriteIndex = 0;
                        break;
                    }
                }
                // Checked on every serve frame, so a return made anywhere in the window ends the
                // serve loop at once and enters the To state with curSpriteIndex at 0.
                if (IsHitBack)
                {
                    SequenceState = SequenceStates.To;
                    IsHitBack = false;
                    if (Set_ToBall_Delegate != null)
                        Set_ToBall_Delegate();
                    curSpriteIndex = 0;
                   
                    break;
                }

                while (IsGamePause)
                {
                    yield return WaitForEndOfFrameDelay;
                }
                yield return new WaitForSeconds(0.028f);
                index++;
            }

        
        // Main loop: each pass draws one frame of the active trail. A case ending in break waits
        // its own delay, then goes through the pause check and the increment. A case ending in
        // continue has already reset curSpriteIndex to 0 and waited, so it skips the increment and
        // the next trail starts on frame 0.
        while (true)
        {
            switch (SequenceState)
            {
                case SequenceStates.From:
                    {
                        BallTrailImageTmp.sprite = BallTrailSequenceTmp[curSpriteIndex];
                        if (curSpriteIndex == hitBackStartFrame)
                        {
                            IsAbleToHitBack = true;
                        }
                        if (IsHitBack)
                        {
                            SequenceState = SequenceStates.To;
                            IsHitBack = false;
                            if (Set_ToBall_Delegate != null)
                                Set_ToBall_Delegate();
                            curSpriteIndex = 0;
                            yield return FromBallTrailAnimDelay;
                            continue;
                        }
                        // The lose trail image is shown from this frame on, while its sprites
                        // replace the From sprites only at the last frame if no return came.
                        // Example: ManBCurPos B2 and ManAHitPos A3 give the name Lose-B2-A3 Image.
                        if (curSpriteIndex == changeToLoseSequenceFrame)
                        {
                            ChangeTrailImage("Lose-" + ManBCurPos + "-" + ManAHitPos + " Image");
                        }
                        // The last From frame closes the hit window. Without a return the round
                        // switches to the lose sequence and the black swing sprites, and the Lose
                        // callback fires once.
                        if (curSpriteIndex == BallTrailSequenceTmp.Length - 1)
                        {
                            IsAbleToHitBack = false;
                            if (IsHitBack)
                            {
                                SequenceState = SequenceStates.To;
                                MissHitInfo = MissHitState.None;
                                IsHitBack = false;
                                if (Set_ToBall_Delegate != null)
                                    Set_ToBall_Delegate();
                                curSpriteIndex = 0;
                                yield return FromBallTrailAnimDelay;
                                continue;
                            }
                            else
                            {
                                SequenceState = SequenceStates.Lose;
                                ManAA3SwingSequenceTmp = BlackA3SwingSequence;
                                ManASwingSequenceTmp = BlackSwingSequence;
                                ManBB3SwingSequenceTmp = BlackB3SwingSequence;
                                ManBSwingSequenceTmp = BlackSwingSequence;
                                ChangeSequence("Lose-" + ManBCurPos + "-" + ManAHitPos + " Image");
                                if (Lose_Delegate != null)
                                {
                                    Lose_Delegate();
                                }
                                curSpriteIndex = 0;
                                yield return FromBallTrailAnimDelay;
                                continue;
                            }
                        }
                        // The player-side table touch fires its callback and plays the opponent
                        // hit sound on exactly one frame of the From trail.
                        if (curSpriteIndex == touchManATableFrame)
                        {
                            if (Touch_ManA_Table_Delegate != null)
                            {
                                Touch_ManA_Table_Delegate();
                            }
                            Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.PingPongEnemy);
                        }
                        yield return FromBallTrailAnimDelay;
                        break;
                    }
                case SequenceStates.To:
                    {
                        BallTrailImageTmp.sprite = BallTrailSequenceTmp[curSpriteIndex];
                        // The opponent is started a set number of frames before the To trail ends:
                        // 15 frames early at B3, 4 early for a hard swing, and on the last frame
                        // otherwise. Example: a 40-frame To trail triggers at frame 25, 36 or 39.
                        if (ManBNextPos == "B3")
                        {
                            if (curSpriteIndex == BallTrailSequenceTmp.Length - 15)
                            {
                                if (Touch_ManB_Table_Delegate != null)
                                {
                                    Touch_ManB_Table_Delegate();
                                }
                                ManBMove();
                            }
                        }
                        else
                        {
                            if (!IsSwingHard)
                            {
                                if (curSpriteIndex == BallTrailSequenceTmp.Length - 1)
                                {
                                    if (Touch_ManB_Table_Delegate != null)
                                    {
                                        Touch_ManB_Table_Delegate();
                                    }
                                    ManBMove();
                                }
                            }
                            else
                            {
                                if (curSpriteIndex == BallTrailSequenceTmp.Length - 4)
                                {
                                    if (Touch_ManB_Table_Delegate != null)
                                    {
                                        Touch_ManB_Table_Delegate();
                                    }
                                    ManBMove();
                                }
                            }
                        }

                        // On the last To frame the From callback runs and the index restarts. When
                        // ManBMove is due on this same frame, it has already run earlier in this
                        // pass.
                        if (curSpriteIndex == BallTrailSequenceTmp.Length - 1)
                        {
                            if (Set_FromBall_Delegate != null)
                                Set_FromBall_Delegate();
                            curSpriteIndex = 0;
                            yield return ToBallTrailAnimDelay;
                            continue;
                        }
                        yield return ToBallTrailAnimDelay;
                        break;
                    }
                case SequenceStates.Lose:
                case SequenceStates.ManBLose:
                    {
                        // The loop ends once the index reaches the last lose frame, before drawing
                        // it. This is the only way the coroutine finishes by itself.
                        if (curSpriteIndex == BallTrailSequenceTmp.Length - 1)
                        {
                            // Stop
                            yield break;
                        }
                        else
                        {
                            BallTrailImageTmp.sprite = BallTrailSequenceTmp[curSpriteIndex];
                        }
                        yield return LoseBallTrailAnimDelay;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

            // A pause holds the current frame, and the index advances only after the game resumes.
            while (IsGamePause)
            {
                yield return WaitForEndOfFrameDelay;
            }
            curSpriteIndex++;
        }
        
    }

    /// <summary>
    /// Starts the opponent's return. When the next position differs from the current one, a 0.05 s
    /// easeOutBack tween first moves ManBImage to a fixed local position, and the swing starts when
    /// that tween completes; otherwise the swing starts at once. B3 always uses the B3 swing
    /// whatever IsSwingHard says, an unknown position does nothing, and ManBCurPos is not changed
    /// here.
    /// </summary>
    public void ManBMove()
    {
        if (ManBCurPos != ManBNextPos)
        {
            switch (ManBNextPos)
            {
                case "B1":
                    {
                        LeanTween.moveLocal(ManBImage.gameObject, new Vector3(543.93f, 489.1f, 0), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(()=> {
                            if (IsSwingHard)
                            {
                                StartCoroutine("ManBSwingHard");
                            }
                            else
                            {
                                StartCoroutine("ManBSwing");
                            }
                        });
                        break;
                    }
                case "B2":
                    {
                        LeanTween.moveLocal(ManBImage.gameObject, new Vector3(195f, 489.1f, 0), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(()=> {
                            if (IsSwingHard)
                            {
                                StartCoroutine("ManBSwingHard");
                            }
                            else
                            {
                                StartCoroutine("ManBSwing");
                            }
                        });
                        break;
                    }
                // B3 moves to the same local position as B2, but its swing is drawn on
                // ManBB3Image.
                case "B3":
                    {
                        LeanTween.moveLocal(ManBImage.gameObject, new Vector3(195f, 489.1f, 0), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(()=> {
                            StartCoroutine("ManBB3Swing");
                        });
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }
        else
        {
            switch (ManBNextPos)
            {
                case "B1":
                    {
                        if (IsSwingHard)
                        {
                            StartCoroutine("ManBSwingHard");
                        }
                        else
                        {
                            StartCoroutine("ManBSwing");
                        }
                        break;
                    }
                case "B2":
                    {
                        if (IsSwingHard)
                        {
                            StartCoroutine("ManBSwingHard");
                        }
                        else
                        {
                            StartCoroutine("ManBSwing");
                        }
                        break;
                    }
                case "B3":
                    {
                        StartCoroutine("ManBB3Swing");
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Plays the opponent's normal swing, with the hit sound at its start. Normally each sprite
    /// shows for 0.04 s and the first sprite is restored at the end. In a round the opponent loses,
    /// only frames 0 to 5 show at 0.045 s and the sprite stays on frame 5, so the sequence needs at
    /// least six sprites.
    /// </summary>
    public IEnumerator ManBSwing()
    {
        ManBImage.enabled = true;
        ManBB3Image.enabled = false;
        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.PingPongPlayer);

        if (!IsManBLoseAtThisRound)
        {
            ManBSwingAnimDelay = new WaitForSeconds(0.04f);
            int index = 0;
            while (index < ManBSwingSequenceTmp.Length)
            {
                ManBImage.sprite = ManBSwingSequenceTmp[index];
                while (IsGamePause)
                {
                    yield return WaitForEndOfFrameDelay;
                }
                yield return ManBSwingAnimDelay;
                index++;
            }
            ManBImage.sprite = ManBSwingSequenceTmp[0];
        }
        else
        {
            ManBSwingAnimDelay = new WaitForSeconds(0.045f);
            int index = 0;
            while (index < 6)
            {
                ManBImage.sprite = ManBSwingSequenceTmp[index];
                while (IsGamePause)
                {
                    yield return WaitForEndOfFrameDelay;
                }
                yield return ManBSwingAnimDelay;
                index++;
            }
        }
        // Restores the default step, so the next swing starts at 0.04 s whichever branch ran.
        ManBSwingAnimDelay = new WaitForSeconds(0.04f);
    }

    /// <summary>
    /// Lunges ManBImage by 200 and -70 local units over 1.5 To frame intervals and waits four
    /// intervals. It then sets the Z rotation back to 0, tweens the image back to the position
    /// saved before the lunge, plays the hit sound and runs the swing. With the default 0.023 s
    /// interval the lunge takes 0.0345 s, the wait 0.092 s and the return 0.023 s.
    /// </summary>
    public IEnumerator ManBSwingHard()
    {
        ManBImage.enabled = true;
        ManBB3Image.enabled = false;

        Vector3 manBPosTmp = ManBImage.gameObject.transform.localPosition;

        LeanTween.moveLocal(ManBImage.gameObject, manBPosTmp + new Vector3(200f, -70f, 0f), ToBallFrameInterval * 1.5f).setEase(LeanTweenType.easeOutBack);

        if (!IsManBLoseAtThisRound)
        {
            // In the normal case each swing frame lasts one To frame interval, instead of the
            // fixed 0.04 s used by ManBSwing.
            ManBSwingAnimDelay = new WaitForSeconds(ToBallFrameInterval);
            yield return new WaitForSeconds(ToBallFrameInterval * 4f);
            LeanTween.rotateZ(ManBImage.gameObject, 0, ToBallFrameInterval).setEase(LeanTweenType.easeOutBack);
            LeanTween.moveLocal(ManBImage.gameObject, manBPosTmp, ToBallFrameInterval).setEase(LeanTweenType.easeOutBack);
            Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.PingPongPlayer);
            int index = 0;
            while (index < ManBSwingSequenceTmp.Length)
            {
                ManBImage.sprite = ManBSwingSequenceTmp[index];
                while (IsGamePause)
                {
                    yield return WaitForEndOfFrameDelay;
                }
                yield return ManBSwingAnimDelay;
                index++;
            }
            ManBImage.sprite = ManBSwingSequenceTmp[0];
        }
        else
        {
            ManBSwingAnimDelay = new WaitForSeconds(0.045f);
            yield return new WaitForSeconds(ToBallFrameInterval * 4f);
            LeanTween.rotateZ(ManBImage.gameObject, 0, ToBallFrameInterval).setEase(LeanTweenType.easeOutBack);
            LeanTween.moveLocal(ManBImage.gameObject, manBPosTmp, ToBallFrameInterval).setEase(LeanTweenType.easeOutBack);
            Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.PingPongPlayer);
            int index = 0;
            while (index < 6)
            {
                ManBImage.sprite = ManBSwingSequenceTmp[index];
                while (IsGamePause)
                {
                    yield return WaitForEndOfFrameDelay;
                }
                yield return ManBSwingAnimDelay;
                index++;
            }
        }
        ManBSwingAnimDelay = new WaitForSeconds(0.04f);
    }

    /// <summary>
    /// Swaps to the B3 image and plays its sequence at 15/16 of the To interval per frame. Frame 7
    /// plays the hit sound and holds for three steps. With 0.023 s, one step is about 0.0216 s and
    /// frame 7 lasts about 0.0647 s. Afterwards the main image shows again, and both images get the
    /// first sprite of the normal sequences.
    /// </summary>
    public IEnumerator ManBB3Swing()
    {
        ManBImage.enabled = false;
        ManBB3Image.enabled = true;

        float delay = 15 * ToBallFrameInterval / 16;

        int index = 0;
        while (index < ManBB3SwingSequenceTmp.Length)
        {
            ManBB3Image.sprite = ManBB3SwingSequenceTmp[index];
            while (IsGamePause)
            {
                yield return WaitForEndOfFrameDelay;
            }

            if(index == 7)
            {
                Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.PingPongPlayer);
                yield return new WaitForSeconds(delay * 2f);
            }

            yield return new WaitForSeconds(delay);
            index++;
        }

        ManBImage.enabled = true;
        ManBB3Image.enabled = false;

        ManBB3Image.sprite = NormalB3SwingSequence[0];
        ManBImage.sprite = NormalSwingSequence[0];
    }

    /// <summary>
    /// Plays the player's swing and decides its outcome. A return counts only when the hit window
    /// is open and the player stands at ManAHitPos. Otherwise MissHitInfo records wrong side first,
    /// then too late once the round is lost, then too early before hitBackStartFrame, and it keeps
    /// its previous value if none of these applies. A3 uses its own image and sequence, the other
    /// positions use the main ones, each at 0.023 s per frame.
    /// </summary>
    IEnumerator ManASwingAnim()
    {
        if(ManACurPos == "A3")
        {
            IsInSwingColddown = true;

            // At A3 the window closes at once, but IsHitBack is raised only on swing frame 6,
            // 0.138 s later; until then the From trail keeps running.
            if (IsAbleToHitBack && ManACurPos == ManAHitPos)
            {
                IsAbleToHitBack = false;
                MissHitInfo = MissHitState.None;
                ManAImage.enabled = false;
                ManAA3Image.enabled = true;

                
                
                // Stretches the rest of the From trail so that the frames left before
                // hitBackEndFrame take 0.207 s in total. Example: hitBackEndFrame 20 and
                // curSpriteIndex 11 give 0.207 / 9 = 0.023 s per frame. The new delay stays until
                // SetFromBallFrameInterval replaces it.
                float delay = 0.207f / (hitBackEndFrame - curSpriteIndex);
                FromBallTrailAnimDelay = new WaitForSeconds(delay);

                int index = 0;
                while (index < ManAA3SwingSequenceTmp.Length)
                {
                    if (index == 6)
                    {
                        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.PingPongPlayer);
                        IsHitBack = true;
                    }
                    ManAA3Image.sprite = ManAA3SwingSequenceTmp[index];
                    while (IsGamePause)
                    {
                        yield return WaitForEndOfFrameDelay;
                    }
                    yield return new WaitForSeconds(0.023f);
                    index++;
                }

                // Clearing the flag here ends the signal even if the trail loop never read it, as
                // when the round was lost in the meantime.
                IsHitBack = false;
                yield return new WaitForSeconds(0.023f);
                ManAImage.enabled = true;
                ManAA3Image.enabled = false;
                ManAImage.sprite = ManASwingSequenceTmp[0];
            }
            else
            {
                if (ManACurPos != ManAHitPos)
                {
                    MissHitInfo = MissHitState.WrongSide;
                }
                else if (SequenceState == SequenceStates.Lose)
                {
                    MissHitInfo = MissHitState.TooLate;
                }
                else if (curSpriteIndex < hitBackStartFrame)
                {
                    MissHitInfo = MissHitState.TooEarly;
                }

                
                ManAImage.enabled = false;
                ManAA3Image.enabled = true;
                int index = 0;
                while (index < ManAA3SwingSequenceTmp.Length)
                {
                    ManAA3Image.sprite = ManAA3SwingSequenceTmp[index];
                    while (IsGamePause)
                    {
                        yield return WaitForEndOfFrameDelay;
                    }
                    yield return new WaitForSeconds(0.023f);
                    index++;
                }

                IsHitBack = false;
                yield return new WaitForSeconds(0.023f);
                ManAImage.enabled = true;
                ManAA3Image.enabled = false;
                ManAImage.sprite = ManASwingSequenceTmp[0];
                
            }

            IsInSwingColddown = false;
        }
        else
        {
            IsInSwingColddown = true;

            // At other positions the return is registered before the swing animation starts, and
            // the trail loop sees it on its next frame.
            if (IsAbleToHitBack && ManACurPos == ManAHitPos)
            {
                IsHitBack = true;
                IsAbleToHitBack = false;
                MissHitInfo = MissHitState.None;
                Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.PingPongPlayer);
            }
            else if (ManACurPos != ManAHitPos)
            {
                MissHitInfo = MissHitState.WrongSide;
            }
            else if (SequenceState == SequenceStates.Lose)
            {
                MissHitInfo = MissHitState.TooLate;
            }
            else if (curSpriteIndex < hitBackStartFrame)
            {
                MissHitInfo = MissHitState.TooEarly;
            }

            ManAImage.enabled = true;
            ManAA3Image.enabled = false;
            int index = 0;
            while (index < ManASwingSequenceTmp.Length)
            {
                ManAImage.sprite = ManASwingSequenceTmp[index];
                while (IsGamePause)
                {
                    yield return WaitForEndOfFrameDelay;
                }
                yield return new WaitForSeconds(0.023f);
                index++;
            }
            ManAImage.sprite = ManASwingSequenceTmp[0];

            IsInSwingColddown = false;
        }
        
    }

    /// <summary>
    /// Entry point for a player swing. Each call starts a new swing coroutine, and this method does
    /// not check IsInSwingColddown itself.
    /// </summary>
    public void ManASwing()
    {
        StartCoroutine("ManASwingAnim");
    }

    /// <summary>
    /// Starting by name lets StopRun stop it, because StopCoroutine with a string stops only
    /// coroutines started with that same string. Init must have filled the trail lookups before the
    /// serve trail is looked up.
    /// </summary>
    public void StartRun(bool willReadyFightShow)
    {
        WillReadyFightShow = willReadyFightShow;
        StartCoroutine("BallTrailAnim");
    }
    /// <summary>
    /// Stops only the trail loop. Swing, toss and tween animations that are already running go on.
    /// </summary>
    public void StopRun()
    {
        StopCoroutine("BallTrailAnim");
    }

    /// <summary>
    /// Hides the current trail image and looks the name up in the From, To and Lose lookups, in
    /// that order. On a match, that trail's image becomes the active one, drawn in black. An
    /// unknown name leaves the old image hidden and still referenced.
    /// </summary>
    public void ChangeTrailImage(string trailName)
    {
        BallTrailImageTmp.sprite = NothingSprite;
        BallTrailImageTmp.enabled = false;
        if (FromBallDict.ContainsKey(trailName))
        {
            BallTrailImageTmp = FromBallDict[trailName].TrailImage;
            BallTrailImageTmp.color = Color.black;
            BallTrailImageTmp.enabled = true;
        }
        else if (ToBallDict.ContainsKey(trailName))
        {
            BallTrailImageTmp = ToBallDict[trailName].TrailImage;
            BallTrailImageTmp.color = Color.black;
            BallTrailImageTmp.enabled = true;
        }
        else if (LoseBallDict.ContainsKey(trailName))
        {
            BallTrailImageTmp = LoseBallDict[trailName].TrailImage;
            BallTrailImageTmp.color = Color.black;
            BallTrailImageTmp.enabled = true;
        }
    }

    /// <summary>
    /// Loads the sprites of the named trail along with its extra data: a From trail also sets the
    /// hit window and marker frames, a To trail its table frame, and a Lose trail its frame delay.
    /// An unknown name changes nothing, so the previous sequence keeps playing.
    /// </summary>
    public void ChangeSequence(string trailName)
    {
        if (FromBallDict.ContainsKey(trailName))
        {
            hitBackStartFrame = FromBallDict[trailName].HitBackStartFrame;
            hitBackEndFrame = FromBallDict[trailName].HitBackEndFrame;
            changeToLoseSequenceFrame = FromBallDict[trailName].ChangeToLoseTrailFrame;
            touchManATableFrame = FromBallDict[trailName].TouchTableFrame;
            BallTrailSequenceTmp = FromBallDict[trailName].SpriteSequence;
        }
        else if (ToBallDict.ContainsKey(trailName))
        {
            BallTrailSequenceTmp = ToBallDict[trailName].SpriteSequence;
            touchManBTableFrame = ToBallDict[trailName].TouchTableFrame;
        }
        else if (LoseBallDict.ContainsKey(trailName))
        {
            BallTrailSequenceTmp = LoseBallDict[trailName].SpriteSequence;
            SetLoseBallFrameInterval(LoseBallDict[trailName].FrameInterval);
        }
    }

    /// <summary>
    /// Replaces both the float and the cached wait. A value set here also overrides the stretched
    /// delay left behind by an A3 return.
    /// </summary>
    public void SetFromBallFrameInterval(float interval)
    {
        FromBallFrameInterval = interval;
        FromBallTrailAnimDelay = new WaitForSeconds(interval);
    }

    public void SetLoseBallFrameInterval(float interval)
    {
        LoseBallTrailAnimDelay = new WaitForSeconds(interval);
    }

    /// <summary>
    /// The float copy matters as well, because the hard and B3 opponent swings time themselves from
    /// it.
    /// </summary>
    public void SetToBallFrameInterval(float interval)
    {
        ToBallTrailAnimDelay = new WaitForSeconds(interval);
        ToBallFrameInterval = interval;
    }

    public void SetManBNextPos(string nextPos)
    {
        ManBNextPos = nextPos;
    }

    /// <summary>
    /// Only sets the flag. The coroutines hold at their next pause check, while LeanTween tweens
    /// keep running.
    /// </summary>
    public void Pause(bool pause)
    {
        IsGamePause = pause;
    }

    /// <summary>
    /// Stops every coroutine on this component and restores the start of a match. The player is at
    /// A1 on the main image, both opponent swing images are hidden with the first-look image shown,
    /// banners and notices are hidden, and the table shows the normal sprite. The cached frame
    /// delays are left unchanged.
    /// </summary>
    public void ResetOnLeaveScene()
    {
        StopAllCoroutines();
        if (BallTrailImageTmp != null)
        {
            BallTrailImageTmp.sprite = NothingSprite;
        }
        curSpriteIndex = 0;
        ManAImage.sprite = NormalSwingSequence[0];
        ManAImage.enabled = true;
        ManAA3Image.enabled = false;
        ManBImage.sprite = NormalSwingSequence[0];
        ManBImage.enabled = false;
        ManBB3Image.enabled = false;
        ManBFirstLookImage.enabled = true;
        ReadyImage.gameObject.SetActive(false);
        FightImage.gameObject.SetActive(false);
        ManAWinLoseImage.enabled = false;
        ManBWinLoseImage.enabled = false;
        ManASurpriseImage.enabled = false;
        ManBSurpriseImage.enabled = false;
        HitOnTableNotificationImage.enabled = false;
        ReadyText.color = OGGameUtil.HexToColor("16161600");
        FightText.color = OGGameUtil.HexToColor("16161600");
        MissHitInfoText.text = string.Empty;

        TableImage.sprite = NormalTableSprite;

        IsBallFromLeft = true;
        IsFromSequence = true;
        IsAbleToHitBack = false;
        IsHitBack = false;
        IsInSwingColddown = false;
        IsSwingHard = false;
        IsManBLoseAtThisRound = false;

        IsGamePause = false;

        // A1 and B1 match the hard-coded lose trail name used during the serve.
        ManAHitPos = "A1";
        ManACurPos = "A1";
        ManBCurPos = "B1";
        ManBNextPos = "B1";
    }

    /// <summary>
    /// The trail loop handles ManBLose exactly like Lose.
    /// </summary>
    public enum SequenceStates
    {
        From, To, Lose, ManBLose
    }

    /// <summary>
    /// None means the last swing was a return or that no miss rule applied.
    /// </summary>
    public enum MissHitState
    {
        TooLate, TooEarly, WrongSide, None
    }
}
