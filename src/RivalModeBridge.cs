/*
 * Animates a rival ladder screen in two layouts that share one set of UI objects and one stage
 * index, TechMgr.Datastore.GameDb.OutterStageOrder. A fixed row of left, middle, right and
 * far-right images is filled by SetUpBridge and shown by BridgeShowUp or BridgeShowWhenEnterGame,
 * then advanced with ChangeMiddleEnemyToLoseSprite and ChangeToNextChallenger. A horizontal scroll
 * strip of every rival, built in Init, is shown after a loss by BridgeShowUpWhenLose and on pause
 * by PauseAnim. While the strip is up, ScrollingEffect rescales its items each frame, and
 * OnEndDrag snaps to the nearest one and records it in centerIndex. LeanTween drives the motion,
 * tween ids kept in fields let later calls cancel running loops, and BridgeHide and
 * ResetOnLeaveScene return the panel to a hidden rest state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RivalModeBridge : MonoBehaviour
{
    public RivalModeModel RivalModeModel;
    public GameObject BridgeGroup;
    public GameObject BridgeMovingGroup;
    public GameObject HomeBtnGroup;
    /// <summary>
    /// Indexed by BridgeData.SpriteIndex; BridgeEnemyUnknowSprites is read with the same index for
    /// rivals past the current stage, so both arrays must cover every SpriteIndex in the model.
    /// </summary>
    public Sprite[] BridgeEnemySprites;
    public Sprite[] BridgeEnemyUnknowSprites;
    public Sprite FingerUpSprite;
    public Sprite FingerDownSprite;
    public Image BridgeBgImage;
    public Text EnemyNameText;
    public Text EnemyNumberText;
    public Image RightEnemyImage;
    public Image RightRightEnemyImage;
    public Image MiddleEnemyImage;
    public Image LeftEnemyImage;
    public Sprite BridgeEnemyLoseSprite;
    public Sprite BridgeEnemyWinSprite;
    public Image BridgeRetryBtnImage;
    public Image BridgeRetryBtnShadowImage;
    public Image MiddleEnemyLaughDialogImage;
    public Image MiddleEnemyLaughDialogTailImage;
    public Image ResumeBtnImage;
    public Image FingerImage;
    public Image HomeBtnBgImage;
    public Image HomeBtnShadowImage;
    public Image HomeImage;
    public Text MiddleEnemyLaughDialogText;
    public Text FirstChallengerInfoText;
    public Text PauseText;

    /// <summary>
    /// Number of strip slots between the rival the strip is snapped to and the current stage; with
    /// centerIndex 6 and stage 4 it is 2.
    /// </summary>
    public float ScrollCenterDiff { get { return Mathf.Abs(TechMgr.Datastore.GameDb.OutterStageOrder - centerIndex); } }

    public GameObject RivalBridgeScrollRectGroup;
    public RectTransform RivalBridgeScrollContent;
    /// <summary>
    /// One entry per stage order, at the array index equal to StageOrder; DefeatedImages is read
    /// with the same index, so it needs at least as many entries.
    /// </summary>
    public Image[] RivalBridgeImages;

    public Image[] DefeatedImages;

    /// <summary>
    /// Id of the looping breath tween, reassigned by BridgeShowUp, the lose sequence and
    /// ChangeToNextChallenger so the most recent loop can be cancelled.
    /// </summary>
    private int middleEnemyImageBreathAnimId;
    private int middleDialogBreathAnimId;
    /// <summary>
    /// Cached and yielded every frame by ScrollingEffect so the loop does not allocate a new wait
    /// object each frame.
    /// </summary>
    private WaitForEndOfFrame EndOfFrameDelay = new WaitForEndOfFrame();
    /// <summary>
    /// Press tween of the retry button, cancelled on release so the press and release moves do not
    /// fight.
    /// </summary>
    private int BridgeRetryBtnClickAnimId;
    private int middleEnemyImageAnimId;
    private Scrollbar tmp;

    /// <summary>
    /// Last strip index that ScrollingEffect found within 500 units of centre.
    /// </summary>
    private int curCenterRivalIndex;
    /// <summary>
    /// Snap tween started by OnEndDrag; cancelled at the start of the next drag end so two snaps
    /// never overlap.
    /// </summary>
    private int ScrolAnimId;
    /// <summary>
    /// Strip index currently centred: set to the stage when the strip opens, then to the nearest
    /// item by OnEndDrag.
    /// </summary>
    private int centerIndex;

    /// <summary>
    /// Fills the strip from the model: for each index i it looks up the BridgeData whose StageOrder
    /// is i, so every array index needs a matching entry, or Find returns null and the property
    /// access throws. Defeated markers sit at the data's DefeatedTextPos raised 570 units and start
    /// hidden. The whole object is deactivated at the end, so it must be activated again before any
    /// coroutine here is started, since Unity will not start coroutines on an inactive object.
    /// </summary>
    public void Init(RivalModeModel model)
    {
        RivalModeModel = model;
        for (int i = 0; i < RivalBridgeImages.Length; i++)
        {
            RivalBridgeImages[i].sprite = BridgeEnemySprites[RivalModeModel.BridgeDataList.Find(x => x.StageOrder == i).SpriteIndex];
            DefeatedImages[i].rectTransform.localPosition = RivalModeModel.BridgeDataList.Find(x => x.StageOrder == i).DefeatedTextPos + new Vector3(0, 570, 0);
            DefeatedImages[i].gameObject.SetActive(false);
        }

        RivalBridgeScrollRectGroup.SetActive(false);

        this.gameObject.SetActive(false);
    }

    public void BridgeShowUp(float fadeInTime, Color bgcolor, RivalModeModel.BridgeData middleRival, RivalModeModel.BridgeData leftRival = null, RivalModeModel.BridgeData rightRival = null)
    {
        BridgeGroup.SetActive(true);
        BridgeRetryBtnImage.gameObject.SetActive(false);
        RivalBridgeScrollRectGroup.SetActive(false);

        // The lose sequence reparents the speech tail onto a strip image, so it is moved back
        // under the middle image here before the row is shown.
        MiddleEnemyLaughDialogTailImage.transform.SetParent(MiddleEnemyImage.transform);

        // The bubble is disabled while its colors are zeroed, then re-enabled at alpha 0 below so
        // later alpha tweens can fade it in.
        MiddleEnemyLaughDialogImage.enabled = false;
        MiddleEnemyLaughDialogTailImage.enabled = false;
        MiddleEnemyLaughDialogText.enabled = false;

        BridgeMovingGroup.transform.localPosition = new Vector3(0, 0, 0);
        MiddleEnemyLaughDialogImage.color = new Color(1, 1, 1, 0);
        MiddleEnemyLaughDialogTailImage.color = new Color(1, 1, 1, 0);
        MiddleEnemyLaughDialogText.color = OGGameUtil.HexToColor("16161600");

        SetUpBridge(middleRival, leftRival, rightRival);

        BridgeBgImage.color = bgcolor;

        // Each rival carries its own position for the big countdown number.
        EnemyNumberText.transform.localPosition = middleRival.NumberPos;

        MiddleEnemyLaughDialogImage.enabled = true;
        MiddleEnemyLaughDialogTailImage.enabled = true;
        MiddleEnemyLaughDialogText.enabled = true;

        // These tweens go to fixed alphas, so they start from whatever the last hide left, which
        // BridgeHide and ResetOnLeaveScene set to 0.
        LeanTween.alpha(BridgeBgImage.rectTransform, 1, fadeInTime);
        LeanTween.alpha(MiddleEnemyImage.rectTransform, 1, fadeInTime);
        LeanTween.textAlpha(EnemyNameText.rectTransform, 1, fadeInTime);
        LeanTween.textAlpha(EnemyNumberText.rectTransform, 0.65f, fadeInTime);
        LeanTween.alpha(RightRightEnemyImage.rectTransform, 1, fadeInTime);
        LeanTween.alpha(RightEnemyImage.rectTransform, 1, fadeInTime);
        LeanTween.alpha(MiddleEnemyImage.rectTransform, 1, fadeInTime);
        LeanTween.alpha(LeftEnemyImage.rectTransform, 1, fadeInTime);

        // Breath loop: stretches the middle image to 1.05 on Y and back every 0.5 s for 100
        // ping-pong loops; the id is kept so ChangeToNextChallenger and BridgeHide can cancel it.
        middleEnemyImageBreathAnimId = LeanTween.scaleY(MiddleEnemyImage.gameObject, 1.05f, 0.5f).setLoopPingPong(100).id;
    }

    /// <summary>
    /// Coroutine for the loss screen: slides the scroll strip in from the right, has the current
    /// rival taunt with a YOU LOSE bubble at 0.8 s, swaps the bubble to dialogWord between 1.7 s
    /// and 2.2 s, and starts the finger hint at 2.2 s. middleRival supplies the sprite restored
    /// after the taunt; leftRival and rightRival are not read here.
    /// </summary>
    public IEnumerator BridgeShowUpWhenLose(float fadeInTime, Color bgcolor, string dialogWord, RivalModeModel.BridgeData middleRival, RivalModeModel.BridgeData leftRival = null, RivalModeModel.BridgeData rightRival = null)
    {
        // The strip opens centred on the current stage, so MoveToCurRival has nothing to move
        // until the user drags.
        centerIndex = TechMgr.Datastore.GameDb.OutterStageOrder;

        BridgeGroup.SetActive(true);

        RivalBridgeScrollRectGroup.SetActive(true);

        ResumeBtnImage.gameObject.SetActive(false);

        // The end-of-frame waits let the strip be active for a frame before its item positions are
        // read below.
        yield return new WaitForEndOfFrame();

        MiddleEnemyLaughDialogImage.enabled = false;
        MiddleEnemyLaughDialogTailImage.enabled = false;
        MiddleEnemyLaughDialogText.enabled = false;

        yield return new WaitForEndOfFrame();

        // Centres the strip on the current stage: the content is shifted by minus that item's x,
        // which is the offset ScrollingEffect measures as distance 0.
        RivalBridgeScrollContent.transform.localPosition = new Vector3(-RivalBridgeImages[TechMgr.Datastore.GameDb.OutterStageOrder].transform.localPosition.x, RivalBridgeScrollContent.localPosition.y, 0);

        for (int i = 0; i < RivalBridgeImages.Length; i++)
        {
            // Only the current rival and its two neighbours stay visible during the slide-in; at
            // stage 4 these are items 3, 4 and 5. The rest are re-enabled when the slide
            // completes.
            if (i != TechMgr.Datastore.GameDb.OutterStageOrder && i != TechMgr.Datastore.GameDb.OutterStageOrder + 1 && i != TechMgr.Datastore.GameDb.OutterStageOrder - 1)
            {
                RivalBridgeImages[i].enabled = false;
                DefeatedImages[i].gameObject.SetActive(false);
            }

            RivalBridgeImages[i].color = new Color(1, 1, 1, 1);

            // Rivals beyond the current stage show the unrevealed sprite.
            if (i > TechMgr.Datastore.GameDb.OutterStageOrder)
                RivalBridgeImages[i].sprite = BridgeEnemyUnknowSprites[RivalModeModel.GetRivalData(i).SpriteIndex];
            else
                RivalBridgeImages[i].sprite = BridgeEnemySprites[RivalModeModel.GetRivalData(i).SpriteIndex];
        }

        // Started by name so BridgeHide and Pause can stop it with StopCoroutine(string).
        StartCoroutine("ScrollingEffect");

        BridgeGroup.SetActive(true);
        BridgeRetryBtnImage.gameObject.SetActive(true);
        BridgeBgImage.color = bgcolor;

        BridgeMovingGroup.transform.localPosition = new Vector3(0, 0, 0);

        MiddleEnemyImage.transform.localScale = new Vector3(1f, 1f, 1f);

        // Starts 1700 units to the right and slides to 0 in 0.3 s; BridgeHide and
        // ResetOnLeaveScene put it back at 0.
        BridgeGroup.transform.localPosition = new Vector3(1700, 0, 0);

        LeanTween.alpha(BridgeBgImage.rectTransform, 1, 0.4f);
        LeanTween.alpha(BridgeRetryBtnImage.rectTransform, 1, 0.4f);
        LeanTween.alpha(BridgeRetryBtnShadowImage.rectTransform, 1, 0.4f);
        LeanTween.moveLocalX(BridgeGroup, 0, 0.3f).setOnComplete(

            () =>
            {
                for (int i = 0; i < RivalBridgeImages.Length; i++)
                {
                    RivalBridgeImages[i].enabled = true;

                    // Stages below the current one are already beaten and get their defeated
                    // marker.
                    if (i < TechMgr.Datastore.GameDb.OutterStageOrder)
                    {
                        DefeatedImages[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        DefeatedImages[i].gameObject.SetActive(false);
                    }
                }
            }
        );

        // From here the tail follows the current strip item, so it moves with the strip while
        // scrolling.
        MiddleEnemyLaughDialogTailImage.transform.SetParent(RivalBridgeImages[TechMgr.Datastore.GameDb.OutterStageOrder].transform);

        LeanTween.delayedCall(0.8f, () =>
        {
            MiddleEnemyLaughDialogImage.enabled = true;
            MiddleEnemyLaughDialogTailImage.enabled = true;
            MiddleEnemyLaughDialogText.enabled = true;

            // Tail position is local to the strip item it was parented to above.
            MiddleEnemyLaughDialogTailImage.transform.localPosition = new Vector3(175, 64, 0) + new Vector3(0, 603, 0);
            
            MiddleEnemyLaughDialogText.text = "YOU LOSE";
            RivalBridgeImages[TechMgr.Datastore.GameDb.OutterStageOrder].sprite = BridgeEnemyWinSprite;

            LeanTween.alpha(MiddleEnemyLaughDialogImage.rectTransform, 1, 0.15f);
            LeanTween.alpha(MiddleEnemyLaughDialogTailImage.rectTransform, 1, 0.15f);
            LeanTween.textAlpha(MiddleEnemyLaughDialogText.rectTransform, 1, 0.15f);

            // Hop 100 units up and back in 0.05 s steps, then a breath loop that stretches the
            // item's height from 1206 to 1266 and back. That loop is registered on
            // MiddleEnemyImage's GameObject though it writes the strip item's size, so
            // LeanTween.cancel on that GameObject in BridgeHide stops it too.
            LeanTween.moveLocalY(RivalBridgeImages[TechMgr.Datastore.GameDb.OutterStageOrder].gameObject, RivalBridgeImages[TechMgr.Datastore.GameDb.OutterStageOrder].transform.localPosition.y + 100, 0.05f).setLoopPingPong(2).
            setOnComplete(() => { middleEnemyImageBreathAnimId =
                                    LeanTween.value(MiddleEnemyImage.gameObject,
                                    x => { RivalBridgeImages[TechMgr.Datastore.GameDb.OutterStageOrder].rectTransform.sizeDelta =x; }, new Vector2(901, 1206),
                                    new Vector2(901, 1206 + 60), 0.5f).setLoopPingPong(100).id; }
                                  );
            
        });

        LeanTween.delayedCall(1.7f, () => {
            LeanTween.alpha(MiddleEnemyLaughDialogImage.rectTransform, 0, 0.1f);
            LeanTween.alpha(MiddleEnemyLaughDialogTailImage.rectTransform, 0, 0.1f);
            LeanTween.textAlpha(MiddleEnemyLaughDialogText.rectTransform, 0, 0.1f).setOnComplete(() => {
                // After the fade-out the winning sprite is replaced by the rival's normal one and
                // the bubble text becomes dialogWord, ready for the fade-in at 2.2 s.
                RivalBridgeImages[TechMgr.Datastore.GameDb.OutterStageOrder].sprite = BridgeEnemySprites[middleRival.SpriteIndex];
                MiddleEnemyLaughDialogTailImage.transform.localPosition = new Vector3(96, 137 + 800, 0);

                MiddleEnemyLaughDialogText.text = dialogWord;
            });
        });

        LeanTween.delayedCall(2.2f, () => {
            LeanTween.alpha(MiddleEnemyLaughDialogImage.rectTransform, 1, 0.1f);
            LeanTween.alpha(MiddleEnemyLaughDialogTailImage.rectTransform, 1, 0.1f);
            LeanTween.textAlpha(MiddleEnemyLaughDialogText.rectTransform, 1, 0.1f);
        });

        LeanTween.delayedCall(fadeInTime, () =>
        {
            LeanTween.alpha(BridgeRetryBtnImage.rectTransform, 1, fadeInTime);
            LeanTween.alpha(BridgeRetryBtnShadowImage.rectTransform, 1, fadeInTime);
        }
        );

        // The finger hint starts once the bubble has begun showing dialogWord.
        yield return new WaitForSeconds(2.2f);

        StartCoroutine("ScrollFingerAnim");
    }

    /// <summary>
    /// Entrance when a game starts: no left rival is passed, the row starts 500 units right with
    /// the middle at 0.65 scale, and after 0.2 s it slides back over 0.35 s, the middle with an
    /// overshooting ease while it grows to full scale.
    /// </summary>
    public void BridgeShowWhenEnterGame(Color bgcolor, RivalModeModel.BridgeData middleRival, RivalModeModel.BridgeData rightRival = null)
    {
        BridgeGroup.SetActive(true);

        BridgeRetryBtnImage.gameObject.SetActive(false);

        SetUpBridge(middleRival, null, rightRival);

        // Resting positions are saved so the delayed slide returns exactly to them.
        var leftTmp = LeftEnemyImage.transform.localPosition;
        var midTmp = MiddleEnemyImage.transform.localPosition;
        var rightTmp = RightEnemyImage.transform.localPosition;

        LeftEnemyImage.transform.localPosition = leftTmp + new Vector3(500, 0, 0);
        MiddleEnemyImage.transform.localPosition = midTmp + new Vector3(500, 0, 0);
        RightEnemyImage.transform.localPosition = rightTmp + new Vector3(500, 0, 0);
        MiddleEnemyImage.transform.localScale = Vector3.one * 0.65f;
        BridgeBgImage.color = bgcolor;

        BridgeMovingGroup.transform.localPosition = new Vector3(0, 0, 0);

        EnemyNumberText.transform.localPosition = middleRival.NumberPos;

        LeanTween.alpha(BridgeBgImage.rectTransform, 1, 0.1f);
        LeanTween.alpha(MiddleEnemyImage.rectTransform, 1, 0.1f);
        LeanTween.textAlpha(EnemyNameText.rectTransform, 1, 0.1f);
        LeanTween.alpha(RightRightEnemyImage.rectTransform, 1, 0.1f);
        LeanTween.alpha(RightEnemyImage.rectTransform, 1, 0.1f);
        LeanTween.alpha(MiddleEnemyImage.rectTransform, 1, 0.1f);
        LeanTween.alpha(LeftEnemyImage.rectTransform, 1, 0.1f);

        LeanTween.delayedCall(0.2f, () => {
            LeanTween.textAlpha(EnemyNumberText.rectTransform, 0.65f, 0.28f);
            LeanTween.moveLocalX(LeftEnemyImage.gameObject, leftTmp.x, 0.35f);
            LeanTween.moveLocalX(MiddleEnemyImage.gameObject, midTmp.x, 0.35f).setEase(LeanTweenType.easeOutBack);
            LeanTween.moveLocalX(RightEnemyImage.gameObject, rightTmp.x, 0.35f);
            LeanTween.scale(MiddleEnemyImage.gameObject, Vector3.one, 0.1f);
        });
    }

    /// <summary>
    /// Fills the four row slots and the name and number texts for the current stage. Side slots are
    /// hidden at the ends of the ladder: left at stage 0 or when leftRival is null, right at stage
    /// 9 or when rightRival is null, and far-right above stage 7, because it reads the rival two
    /// stages past middleRival.
    /// </summary>
    public void SetUpBridge(RivalModeModel.BridgeData middleRival, RivalModeModel.BridgeData leftRival = null, RivalModeModel.BridgeData rightRival = null)
    {
        if (TechMgr.Datastore.GameDb.OutterStageOrder == 0 || leftRival == null)
        {
            LeftEnemyImage.enabled = false;
        }
        else
        {
            LeftEnemyImage.enabled = true;
            LeftEnemyImage.sprite = BridgeEnemySprites[leftRival.SpriteIndex];
            // Side images are shown at 0.4 scale; SetNativeSize then sizes the rect to the sprite
            // and leaves that scale in place.
            LeftEnemyImage.rectTransform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
            LeftEnemyImage.SetNativeSize();

        }

        if (TechMgr.Datastore.GameDb.OutterStageOrder == 9 || rightRival == null)
        {
            RightEnemyImage.enabled = false;
        }
        else
        {
            RightEnemyImage.enabled = true;
            RightEnemyImage.sprite = BridgeEnemySprites[rightRival.SpriteIndex];
            RightEnemyImage.rectTransform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
            RightEnemyImage.SetNativeSize();
        }

        if (TechMgr.Datastore.GameDb.OutterStageOrder > 7)
        {
            RightRightEnemyImage.enabled = false;
        }
        else
        {
            RightRightEnemyImage.enabled = true;
            // The rival two stages ahead is still unrevealed, so its unknown sprite is used.
            RightRightEnemyImage.sprite = BridgeEnemyUnknowSprites[RivalModeModel.GetRivalData(middleRival.StageOrder + 2).SpriteIndex];
            RightRightEnemyImage.rectTransform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
            RightRightEnemyImage.SetNativeSize();
        }

        MiddleEnemyImage.sprite = BridgeEnemySprites[middleRival.SpriteIndex];
        MiddleEnemyImage.rectTransform.localScale = new Vector3(1f, 1f, 1f);
        MiddleEnemyImage.SetNativeSize();

        // Countdown number: stage 0 gives 10, printed as is; any later stage gets a leading zero,
        // e.g. stage 3 gives 7, shown as 07.
        if ((10 - TechMgr.Datastore.GameDb.OutterStageOrder) < 10)
        {
            EnemyNumberText.text = "0" + (10 - TechMgr.Datastore.GameDb.OutterStageOrder);
        }
        else
        {
            EnemyNumberText.text = string.Empty + (10 - TechMgr.Datastore.GameDb.OutterStageOrder);
        }
        EnemyNameText.text = middleRival.EnemyName;
    }

    /// <summary>
    /// Shows the middle rival beaten: lose sprite, a 30-unit dip and return in 0.07 s steps, and a
    /// YOU WIN! bubble that fades in after 0.3 s. The bubble must already be enabled at alpha 0, as
    /// BridgeShowUp leaves it.
    /// </summary>
    public void ChangeMiddleEnemyToLoseSprite()
    {
        MiddleEnemyImage.sprite = BridgeEnemyLoseSprite;

        LeanTween.moveLocalY(MiddleEnemyImage.gameObject, MiddleEnemyImage.transform.localPosition.y - 30, 0.07f).setLoopPingPong(1);

        MiddleEnemyLaughDialogText.text = "YOU WIN!";
        MiddleEnemyLaughDialogTailImage.transform.localPosition = new Vector3(96, -19, 0) + new Vector3(0, 603, 0);

        LeanTween.delayedCall(0.3f, () =>
        {
            LeanTween.alpha(MiddleEnemyLaughDialogImage.rectTransform, 1, 0.1f);
            LeanTween.alpha(MiddleEnemyLaughDialogTailImage.rectTransform, 1, 0.1f);
            LeanTween.textAlpha(MiddleEnemyLaughDialogText.rectTransform, 1, 0.1f);
        });
    }

    /// <summary>
    /// Advances the row by one: the moving group slides 587 units left so the right image takes the
    /// middle slot, scales swap between the old and new middle, and name and number are relabelled
    /// while faded out. middleRivalNumber is the stage just cleared; with 2 the number shows 10 - 2
    /// - 1 = 7, as 07.
    /// </summary>
    public void ChangeToNextChallenger(int middleRivalNumber, RivalModeModel.BridgeData nextRival)
    {
        // Hides the bubble left by ChangeMiddleEnemyToLoseSprite at once, before the slide.
        MiddleEnemyLaughDialogImage.color = new Color(1, 1, 1, 0);
        MiddleEnemyLaughDialogTailImage.color = new Color(1, 1, 1, 0);
        MiddleEnemyLaughDialogText.color = new Color(0, 0, 0, 0);

        LeanTween.textAlpha(EnemyNumberText.rectTransform, 0, 0.08f);
        LeanTween.textAlpha(EnemyNameText.rectTransform, 0, 0.08f).setOnComplete(
            () =>
            {
                EnemyNameText.text = nextRival.EnemyName;
                EnemyNumberText.transform.localPosition = nextRival.NumberPos;

                if((10 - middleRivalNumber - 1) < 10)
                {
                    EnemyNumberText.text = "0" + (10 - middleRivalNumber - 1);
                }
                else
                {
                    EnemyNumberText.text = string.Empty + (10 - middleRivalNumber - 1);
                }
            }
        );

        // Stops the breath loop on the old middle image before a new one starts on the right
        // image.
        LeanTween.cancel(middleEnemyImageBreathAnimId);
        LeanTween.cancel(middleDialogBreathAnimId);

        LeanTween.moveLocalX(BridgeMovingGroup.gameObject, -587, 0.3f).setEase(LeanTweenType.easeOutBack).setOnComplete(
            () => {
                    // The new breath loop lives on RightEnemyImage, now in the middle slot, and
                    // replaces the stored id.
                    middleEnemyImageBreathAnimId = LeanTween.scaleY(RightEnemyImage.gameObject, 1.05f, 0.5f).setLoopPingPong(100).id;
                }
        );

        LeanTween.scale(MiddleEnemyImage.gameObject, new Vector3(0.4f, 0.4f, 0.4f), 0.16f);
        //新中间的放大
        LeanTween.scale(RightEnemyImage.gameObject, new Vector3(1, 1, 1), 0.16f);

        // The 0.2 s delay lets the 0.08 s fade-out and its text swap finish before the labels fade
        // back in.
        LeanTween.delayedCall(0.2f, () => { LeanTween.textAlpha(EnemyNameText.rectTransform, 1, 0.08f); LeanTween.textAlpha(EnemyNumberText.rectTransform, 0.65f, 0.08f); });
    }

    /// <summary>
    /// Scrolls the strip back to the current stage at 0.15 s per slot, so going from centerIndex 2
    /// to stage 5 takes 0.45 s. When the strip is already centred nothing moves; centerIndex itself
    /// is not changed.
    /// </summary>
    public void MoveToCurRival()
    {
        float dist = Mathf.Abs(TechMgr.Datastore.GameDb.OutterStageOrder - centerIndex);

        if (centerIndex != TechMgr.Datastore.GameDb.OutterStageOrder)
        {
            LeanTween.moveLocalX(RivalBridgeScrollContent.gameObject, -RivalBridgeImages
            [TechMgr.Datastore.GameDb.OutterStageOrder].rectTransform.localPosition.x, dist * 0.15f)
            .setEase(LeanTweenType.easeInOutSine);
        }
    }

    /// <summary>
    /// Fades every bridge element out over 0.25 s, then on completion stops the strip and bob
    /// coroutines, cancels loops, resets positions, leaves the bubble enabled at alpha 0 and
    /// deactivates the groups. The settings touch panel is disabled for the whole fade and
    /// re-enabled only in that completion callback.
    /// </summary>
    public void BridgeHide()
    {
        Singleton<GameMgr>.Instance.Settings.SettingBtnTouchPanel.enabled = false;

        // Cancelling by GameObject stops every tween registered on these objects, including the
        // strip breath loop started on MiddleEnemyImage's GameObject.
        LeanTween.cancel(MiddleEnemyImage.gameObject);
        LeanTween.cancel(MiddleEnemyLaughDialogImage.gameObject);
        LeanTween.cancel(MiddleEnemyLaughDialogTailImage.gameObject);
        LeanTween.cancel(MiddleEnemyLaughDialogText.gameObject);

        for (int i = 0; i < RivalBridgeImages.Length; i++) {
            LeanTween.alpha(RivalBridgeImages[i].rectTransform, 0, 0.25f);
            LeanTween.alpha(DefeatedImages[i].rectTransform, 0, 0.25f);
        }


        LeanTween.alpha(ResumeBtnImage.rectTransform, 0, 0.25f);
        LeanTween.alpha(BridgeBgImage.rectTransform, 0, 0.25f);
        LeanTween.alpha(MiddleEnemyImage.rectTransform, 0, 0.25f);
        LeanTween.alpha(HomeBtnBgImage.rectTransform, 0, 0.25f);
        LeanTween.alpha(HomeBtnShadowImage.rectTransform, 0, 0.25f);
        LeanTween.alpha(HomeImage.rectTransform, 0, 0.25f);
        LeanTween.textAlpha(EnemyNameText.rectTransform, 0, 0.25f);
        LeanTween.textAlpha(EnemyNameText.rectTransform, 0, 0.25f);
        LeanTween.alpha(RightEnemyImage.rectTransform, 0, 0.25f);
        LeanTween.alpha(RightRightEnemyImage.rectTransform, 0, 0.25f);
        LeanTween.alpha(MiddleEnemyImage.rectTransform, 0, 0.25f);
        LeanTween.alpha(BridgeRetryBtnImage.rectTransform, 0, 0.25f);
        LeanTween.alpha(BridgeRetryBtnShadowImage.rectTransform, 0, 0.25f);
        LeanTween.rotateZ(MiddleEnemyLaughDialogImage.gameObject, 0, 0.25f);
        LeanTween.alpha(MiddleEnemyLaughDialogImage.rectTransform, 0, 0.25f);
        LeanTween.alpha(MiddleEnemyLaughDialogTailImage.rectTransform, 0, 0.25f);
        LeanTween.textAlpha(MiddleEnemyLaughDialogText.rectTransform, 0, 0.25f);
        LeanTween.textAlpha(EnemyNumberText.rectTransform, 0, 0.25f);
        // All fades here last 0.25 s, so this one's completion marks the end of the whole hide.
        LeanTween.alpha(LeftEnemyImage.rectTransform, 0, 0.25f).setOnComplete(
            () =>
            {
                StopCoroutine("MiddleEnemyAnim");
                StopCoroutine("ScrollingEffect");
                LeanTween.cancel(middleEnemyImageAnimId);

                // -152 is the rest height that MiddleEnemyAnim brings the image back to.
                MiddleEnemyImage.transform.localPosition = new Vector3(MiddleEnemyImage.transform.localPosition.x, -152, 0);
                BridgeGroup.transform.localPosition = new Vector3(0, 0, 0);
                MiddleEnemyImage.transform.localScale = Vector3.one;

                LeanTween.cancel(middleEnemyImageBreathAnimId);
                LeanTween.cancel(middleDialogBreathAnimId);

                MiddleEnemyLaughDialogImage.color = new Color(1, 1, 1, 0);
                MiddleEnemyLaughDialogText.color = new Color(1, 1, 1, 0);
                MiddleEnemyLaughDialogTailImage.color = new Color(1, 1, 1, 0);

                MiddleEnemyLaughDialogImage.enabled = true;
                MiddleEnemyLaughDialogText.enabled = true;
                MiddleEnemyLaughDialogTailImage.enabled = true;

                Singleton<GameMgr>.Instance.Settings.SettingBtnTouchPanel.enabled = true;

                HomeBtnGroup.SetActive(false);
                ResumeBtnImage.gameObject.SetActive(false);
                BridgeGroup.SetActive(false);

            }
        );
    }

    /// <summary>
    /// Stops tweens on the middle image and places the speech tail at a fixed spot.
    /// </summary>
    public void BridgeAnimTest()
    {
        LeanTween.cancel(MiddleEnemyImage.gameObject);

        MiddleEnemyLaughDialogTailImage.transform.localPosition = new Vector3(112, 300, 0);
    }

    /// <summary>
    /// Pressing moves the retry button down to -824 and hides its shadow; releasing returns it to
    /// -805, 19 units up, and shows the shadow only once it is back.
    /// </summary>
    public void BridgeTryAgainBtnDown()
    {
        BridgeRetryBtnShadowImage.enabled = false;

        BridgeRetryBtnClickAnimId = LeanTween.moveLocalY(BridgeRetryBtnImage.gameObject, -824, 0.05f).id;
    }

    public void BridgeTryAgainBtnUp()
    {
        // A quick release can arrive before the 0.05 s press tween ends; cancelling it keeps that
        // tween from pulling the button down again.
        LeanTween.cancel(BridgeRetryBtnClickAnimId);

        LeanTween.moveLocalY(BridgeRetryBtnImage.gameObject, -805, 0.05f).setOnComplete(
            () => { BridgeRetryBtnShadowImage.enabled = true; }
        );

    }

    /// <summary>
    /// Bobs the middle image between -130 and -152 every 0.5 s until stopped by name; each half
    /// stores its tween id so BridgeHide can cancel the one in flight.
    /// </summary>
    private IEnumerator MiddleEnemyAnim()
    {
        while (true)
        {
            middleEnemyImageAnimId = LeanTween.moveLocalY(MiddleEnemyImage.gameObject, -130, 0.5f).setEase(LeanTweenType.easeOutSine).id;

            yield return new WaitForSeconds(0.5f);

            middleEnemyImageAnimId = LeanTween.moveLocalY(MiddleEnemyImage.gameObject, -152, 0.5f).setEase(LeanTweenType.easeOutSine).id;

            yield return new WaitForSeconds(0.5f);
        }
    }

    //立刻隐藏整个桥
    public void ResetOnLeaveScene()
    {
        // Unlike BridgeHide there is no fade: StopAllCoroutines ends the strip, finger and pause
        // coroutines at once and colors are set straight to their hidden values. The home button
        // parts get their opaque colors back because BridgeHide fades them to 0 and the group is
        // shown again on pause.
        StopAllCoroutines();

        EnemyNameText.color = OGGameUtil.HexToColor("16161600");
        RightEnemyImage.color = new Color(1, 1, 1, 0);
        RightRightEnemyImage.color = new Color(1, 1, 1, 0);
        MiddleEnemyImage.color = new Color(1, 1, 1, 0);
        BridgeRetryBtnImage.color = new Color(1, 1, 1, 0);
        BridgeRetryBtnShadowImage.color = new Color(1, 1, 1, 0);
        MiddleEnemyLaughDialogImage.color = new Color(1, 1, 1, 0);
        MiddleEnemyLaughDialogTailImage.color = new Color(1, 1, 1, 0);
        MiddleEnemyLaughDialogText.color = new Color(1, 1, 1, 0);
        EnemyNumberText.color = new Color(1, 1, 1, 0);

        HomeBtnShadowImage.color = new Color(0, 0, 0, 0.25f);
        HomeBtnBgImage.color = OGGameUtil.HexToColor("161616FF");
        HomeImage.color = new Color(1, 1, 1, 1);

        MiddleEnemyImage.transform.localPosition = new Vector3(MiddleEnemyImage.transform.localPosition.x, -152, 0);
        BridgeGroup.transform.localPosition = new Vector3(0, 0, 0);
        MiddleEnemyImage.transform.localScale = Vector3.one;

        MiddleEnemyLaughDialogImage.color = new Color(1, 1, 1, 0);
        MiddleEnemyLaughDialogText.color = new Color(1, 1, 1, 0);
        MiddleEnemyLaughDialogTailImage.color = new Color(1, 1, 1, 0);

        HomeBtnGroup.SetActive(false);
        BridgeGroup.SetActive(false);
    }

    /// <summary>
    /// Hint loop: after 0.5 s the finger appears at (400, -235), presses, drags left to x 131 over
    /// 0.6 s and fades out, repeating every 2.7 s. If the user has already scrolled the bridge, the
    /// coroutine stops itself by name first. OnScrollRectValueChange ends it and hides the finger.
    /// </summary>
    private IEnumerator ScrollFingerAnim()
    {
        if (TechMgr.Datastore.GameDb.IsBridgeScrolledByUser)
        {
            StopCoroutine("ScrollFingerAnim");
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(0.5f);

        FingerImage.gameObject.SetActive(true);
        FingerImage.enabled = true;

        while (true)
        {
            FingerImage.sprite = FingerUpSprite;
            FingerImage.rectTransform.localPosition = new Vector3(400, -235, 0);
            LeanTween.alpha(FingerImage.rectTransform, 1f, 0.2f);

            yield return new WaitForSeconds(0.5f);

            FingerImage.sprite = FingerDownSprite;

            yield return new WaitForSeconds(0.2f);

            LeanTween.moveLocalX(FingerImage.gameObject, 131, 0.6f);

            yield return new WaitForSeconds(1f);

            LeanTween.alpha(FingerImage.rectTransform, 0, 0.3f);

            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Runs every frame while the strip is up. Each item's distance from centre is its x plus the
    /// content's x; within 500 units its scale goes from 1 down to 0.4 and its y from -214 to -161,
    /// so at 250 it is 0.7 and -187.5. Items farther out sit at 0.4 and -161.
    /// </summary>
    public IEnumerator ScrollingEffect()
    {
        Vector3 unitScale = Vector3.one;
        float tmpDist = 0;

        while (true)
        {
            for (int i = 0; i < RivalBridgeImages.Length; i++)
            {
                tmpDist = Mathf.Abs(RivalBridgeImages[i].transform.localPosition.x + RivalBridgeScrollContent.transform.localPosition.x);

                if (tmpDist < 500)
                {
                    RivalBridgeImages[i].transform.localScale = Mathf.Lerp(1f, 0.4f, tmpDist / 500f) * unitScale;
                    RivalBridgeImages[i].transform.localPosition = new Vector3(RivalBridgeImages[i].transform.localPosition.x, Mathf.Lerp(-214f, -161f, tmpDist / 500f), 0);

                    // Labels fade over the nearer 250 units because Mathf.Lerp clamps its factor:
                    // at 125 the name alpha is 0.5, at 250 and beyond 0. Every item within 500
                    // writes them, so when two are in range the later index's values stand.
                    EnemyNameText.color = new Color(0.086f, 0.086f, 0.086f, Mathf.Lerp(1, 0, tmpDist / 250f));
                    EnemyNumberText.color = new Color(1f, 1f, 1f, Mathf.Lerp(0.65f, 0, tmpDist / 250));
                    EnemyNumberText.transform.localPosition = RivalModeModel.GetRivalData(i).NumberPos;

                    // Same countdown as SetUpBridge: index 0 shows 10, index 3 shows 07.
                    if (i == 0) { EnemyNumberText.text = "10"; }
                    else { EnemyNumberText.text = "0" + (10 - i); }

                    // Rivals beyond the current stage keep their names hidden.
                    if (i > TechMgr.Datastore.GameDb.OutterStageOrder) { EnemyNameText.text = "???"; }
                    else { EnemyNameText.text = RivalModeModel.GetRivalData(i).EnemyName; }

                    // The bubble belongs to the current stage's item, so it fades with that item's
                    // distance from centre.
                    if (i == TechMgr.Datastore.GameDb.OutterStageOrder)
                    {
                        MiddleEnemyLaughDialogText.color = new Color(0.086f, 0.086f, 0.086f, Mathf.Lerp(1, 0, tmpDist / 250f));
                        MiddleEnemyLaughDialogImage.color = new Color(1, 1, 1, Mathf.Lerp(1, 0, tmpDist / 250f));
                        MiddleEnemyLaughDialogTailImage.color = new Color(1, 1, 1, Mathf.Lerp(1, 0, tmpDist / 250));
                    }

                    curCenterRivalIndex = i;
                }
                else
                {
                    RivalBridgeImages[i].transform.localScale = unitScale * 0.4f;
                    RivalBridgeImages[i].transform.localPosition = new Vector3(RivalBridgeImages[i].transform.localPosition.x, -161, 0);
                }
            }

            yield return EndOfFrameDelay;
        }
    }

    /// <summary>
    /// Snaps the strip to the item nearest centre after a drag: a linear scan keeps the smallest
    /// distance, with ties going to the lower index because the test is strict, then a 0.2 s
    /// overshooting tween moves the content to minus that item's x. centerIndex records the choice
    /// for MoveToCurRival and ScrollCenterDiff.
    /// </summary>
    public void OnEndDrag()
    {
        LeanTween.cancel(ScrolAnimId);
        float cloestDist = Mathf.Abs(RivalBridgeImages[0].transform.localPosition.x + RivalBridgeScrollContent.transform.localPosition.x);
        centerIndex = 0;

        for (int i = 0; i < RivalBridgeImages.Length; i++)
        {
            if (cloestDist > Mathf.Abs(RivalBridgeImages[i].transform.localPosition.x + RivalBridgeScrollContent.transform.localPosition.x))
            {
                centerIndex = i;
                cloestDist = Mathf.Abs(RivalBridgeImages[i].transform.localPosition.x + RivalBridgeScrollContent.transform.localPosition.x);
            }
        }

        ScrolAnimId = LeanTween.moveLocalX(RivalBridgeScrollContent.gameObject, -RivalBridgeImages[centerIndex].transform.localPosition.x, 0.2f).setEase(LeanTweenType.easeOutBack).id;
    }

    /// <summary>
    /// Pause builds the strip screen; unpause fades everything out through BridgeHide.
    /// ScrollingEffect is stopped first in both cases so it is not left running twice, since
    /// PauseAnim restarts it by name.
    /// </summary>
    public void Pause(bool pause)
    {
        if (pause)
        {
            StopCoroutine("ScrollingEffect");
            StartCoroutine("PauseAnim");
        }
        else
        {
            StopCoroutine("ScrollingEffect");
            StopCoroutine("PauseAnim");
            PauseText.enabled = false;
            BridgeHide();
        }
    }

    /// <summary>
    /// Any scroll movement ends the finger hint for the rest of this showing.
    /// </summary>
    public void OnScrollRectValueChange()
    {
        StopCoroutine("ScrollFingerAnim");
        FingerImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Coroutine that builds the pause screen: the strip centred on the current stage with the
    /// current rival large, defeated markers on earlier stages, and the pause text, number, name,
    /// home and resume buttons coming in one after another in short staggered steps. The settings
    /// touch panel is disabled here and re-enabled at the end of BridgeHide.
    /// </summary>
    private IEnumerator PauseAnim()
    {
        // Stops the resume pulse left from an earlier pause before the button is rescaled.
        LeanTween.cancel(ResumeBtnImage.gameObject);
        yield return new WaitForEndOfFrame();

        Singleton<GameMgr>.Instance.Settings.SettingBtnTouchPanel.enabled = false;

        centerIndex = TechMgr.Datastore.GameDb.OutterStageOrder;

        BridgeGroup.SetActive(true);
        RivalBridgeScrollRectGroup.SetActive(true);
        ResumeBtnImage.gameObject.SetActive(true);
        BridgeRetryBtnImage.gameObject.SetActive(false);
        HomeBtnGroup.gameObject.SetActive(true);

        BridgeBgImage.color = new Color(BridgeBgImage.color.r, BridgeBgImage.color.g, BridgeBgImage.color.b, 0.95f);

        FingerImage.enabled = false;

        MiddleEnemyLaughDialogImage.enabled = false;
        MiddleEnemyLaughDialogTailImage.enabled = false;
        MiddleEnemyLaughDialogText.enabled = false;

        HomeBtnShadowImage.color = new Color(0, 0, 0, 0.25f);
        HomeBtnBgImage.color = OGGameUtil.HexToColor("161616FF");
        HomeImage.color = Color.white;

        // Home and resume start at zero scale so the elastic scale tweens below pop them in.
        HomeBtnGroup.transform.localScale = Vector3.zero;
        ResumeBtnImage.rectTransform.localScale = Vector3.zero;

        EnemyNameText.color = OGGameUtil.HexToColor("16161600");
        PauseText.color = OGGameUtil.HexToColor("16161600");

        // Countdown: stage 0 shows 10, stage 4 shows 06.
        if(TechMgr.Datastore.GameDb.OutterStageOrder == 0)
        {
            EnemyNumberText.text = "10";
        }
        else
        {
            EnemyNumberText.text = "0" + (10 - TechMgr.Datastore.GameDb.OutterStageOrder);
        }

        EnemyNumberText.rectTransform.localPosition = RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder).NumberPos;
        EnemyNumberText.color = OGGameUtil.HexToColor("FFFFFF00");

        EnemyNameText.text = RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder).EnemyName;

        ResumeBtnImage.color = new Color(1, 1, 1, 1);
        PauseText.enabled = true;

        RivalBridgeScrollContent.transform.localPosition = new Vector3(-RivalBridgeImages[TechMgr.Datastore.GameDb.OutterStageOrder].transform.localPosition.x, RivalBridgeScrollContent.localPosition.y, 0);

        for (int i = 0; i < RivalBridgeImages.Length; i++)
        {
            if (i != TechMgr.Datastore.GameDb.OutterStageOrder && i != TechMgr.Datastore.GameDb.OutterStageOrder + 1 && i != TechMgr.Datastore.GameDb.OutterStageOrder - 1)
            {
                RivalBridgeImages[i].enabled = false;
                DefeatedImages[i].gameObject.SetActive(false);
            }

            // Items start transparent and are faded in after the next frame.
            RivalBridgeImages[i].color = new Color(1, 1, 1, 0);

            if (i > TechMgr.Datastore.GameDb.OutterStageOrder)
                RivalBridgeImages[i].sprite = BridgeEnemyUnknowSprites[RivalModeModel.GetRivalData(i).SpriteIndex];
            else
                RivalBridgeImages[i].sprite = BridgeEnemySprites[RivalModeModel.GetRivalData(i).SpriteIndex];
        }

        yield return new WaitForEndOfFrame();

        LeanTween.textAlpha(PauseText.rectTransform, 1, 0.35f);

        yield return new WaitForSeconds(0.08f);

        LeanTween.textAlpha(EnemyNumberText.rectTransform, 0.65f, 0.35f);

        for (int i = 0; i < RivalBridgeImages.Length; i++)
        {
            // Preset to the values ScrollingEffect gives at distance 0 and beyond 500, so nothing
            // jumps when it starts.
            if(i == TechMgr.Datastore.GameDb.OutterStageOrder)
            {
                RivalBridgeImages[i].transform.localScale = Vector3.one;
                RivalBridgeImages[i].transform.localPosition = new Vector3(RivalBridgeImages[i].transform.localPosition.x, -214, 0);
            }
            else
            {
                RivalBridgeImages[i].transform.localScale = Vector3.one * 0.4f;
                RivalBridgeImages[i].transform.localPosition = new Vector3(RivalBridgeImages[i].transform.localPosition.x, -161, 0);
            }

            RivalBridgeImages[i].enabled = true;

            LeanTween.alpha(RivalBridgeImages[i].rectTransform, 1, 0.35f);

            if (i < TechMgr.Datastore.GameDb.OutterStageOrder)
            {
                DefeatedImages[i].color = new Color(1, 1, 1, 1);
                DefeatedImages[i].gameObject.SetActive(true);
            }
            else
            {
                DefeatedImages[i].gameObject.SetActive(false);
            }
        }

        yield return new WaitForSeconds(0.08f);

        // ScrollingEffect starts only once the name has faded in; from then on it drives label and
        // bubble alpha.
        LeanTween.textAlpha(EnemyNameText.rectTransform, 1, 0.35f).setOnComplete
        (
            ()=> { StartCoroutine("ScrollingEffect"); }
        );

        yield return new WaitForSeconds(0.1f);

        LeanTween.scale(HomeBtnGroup, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutElastic);

        yield return new WaitForSeconds(0.05f);

        // After popping in, the resume button keeps pulsing to 1.05 scale for 3000 ping-pong
        // loops; the cancel at the start of the next pause stops it.
        LeanTween.scale(ResumeBtnImage.gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(
            () => { LeanTween.scale(ResumeBtnImage.gameObject, Vector3.one * 1.05f, 1f).setEase(LeanTweenType.easeInSine).setLoopPingPong(3000); }
        );

        yield return new WaitForSeconds(0.5f);

        // The retry button's GameObject was deactivated above, so these lines only preset its
        // image for a later show.
        ResumeBtnImage.raycastTarget = true;
        BridgeRetryBtnImage.enabled = true;
        BridgeRetryBtnImage.color = new Color(1, 1, 1, 1);
    }
}
