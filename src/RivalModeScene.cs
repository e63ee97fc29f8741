/*
 * Runs one rival-mode ping-pong match screen. When the view enables it subscribes to events from
 * BTCore, Revive and ShareGIF, and answers them by choosing where each ball goes, how fast its
 * sprite sequence plays, and what follows when a ball or a match is won or lost. Ball speed comes
 * from RivalModeModel round data combined with a per-player bias kept in TechMgr.Datastore.GameDb:
 * SetUserLevel and ChangeUserBiasPercentage maintain that bias and SetUserSpeedByBiasPercentage
 * turns it into frame intervals. Results play out in coroutines started by name (LoseAnim,
 * WinAnim, ReviveAnim, ShareSceneCloseAnim). These chain tweens, save GameDb, and then either
 * restart the rally or hand off to the revive, share, rule or bridge screens, which come back in
 * through the button and delegate handlers. GameDb.OutterStageOrder, the two scores and RoundCount
 * are the state nearly every step reads, and OnViewDisable drops the subscriptions and resets that
 * state.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class RivalModeScene : BaseScene
{
	/// <summary>
	/// Rally engine for this screen. Its delegates drive SetFromBall, SetToBall, Lose and the two
	/// table-touch handlers, and most of the sprites, positions, sequence states and frame
	/// intervals this scene changes live on it.
	/// </summary>
	public Core BTCore;
	/// <summary>
	/// Supplies round data, base intervals, rival data and level probabilities. Every LoadLevelProb
	/// call in this scene passes the stage times five plus the player score, and some calls add
	/// one.
	/// </summary>
	public RivalModeModel RivalModeModel;
	/// <summary>
	/// Between-match screen that shows the current rival with the previous and next ones. It is
	/// also where the resume, retry and home buttons handled below live.
	/// </summary>
	public RivalModeBridge Bridge;
	public Revive Revive;
	public RivalModeEnding Ending;
	public ShareGIF ShareGIF;
	public RivalModeAudiance Audiance;

	[Header("Prefab")]
	public GameObject RuleGroup;
	GameObject ruleGameObjTmp;

	/// <summary>
	/// Counts the player's returns in the current ball. SetToBall increments it and SetFromBall
	/// compares it with RivalModeModel.Level_Goal(); once they are equal the enemy misses. It is
	/// reset to 0 at each new ball, retry, revive and match.
	/// </summary>
	public int RoundCount = 1;

	/// <summary>
	/// CurRoundData is taken (and removed) from the model at each enemy shot. NextRoundData is only
	/// peeked at each player return, to decide BTCore.IsSwingHard.
	/// </summary>
	public RoundData CurRoundData;
	public RoundData NextRoundData;
	/// <summary>
	/// Incremented each time the enemy loses a ball in SetFromBall. ChangeUserBiasPercentage
	/// subtracts a share of it from the bias, so balls speed up gradually as more are won.
	/// </summary>
	public float CurStageOrder;

	/// <summary>
	/// Points in the current match. LoseAnim and WinAnim compare them with 3 (stages 0–4) or 5
	/// (stage 5 and later) to decide whether the match has ended.
	/// </summary>
	public int PlayerScore;
	public int EnemyScore;

	public GameObject PlayerShoutGroup;
	public GameObject ManAGroup;
	public Image BgImage;

	[Header("Button")]
	public Image HitLeftBtnImage;
	public Image HitRightBtnImage;
	public Image HitLeftBtnShadowImage;
	public Image HitRightBtnShadowImage;
	public Text HitLeftBtnText;
	public Text HitRightBtnText;

	[Header("Top Group")]
	public GameObject TopGroup;
	public Image PlayerScorePadImage;
	public Image EnemyScorePadImage;
	public Text PlayerScoreText;
	public Text EnemyScoreText;
	public Text DotText;
	public Text WinLoseBallText;
	public Text MissNotificationText;
	public Text RuleText;

	public Image ReviveFingerImage;
	public Image ReviveScorePadImage;
	public Text ReviveScoreText;

	[Header("Touch Panel")]
	public Image TouchPanel;
	public Image TouchBlockPanel;
	public Image GoLeftPanel;
	public Image GoRightPanel;

	/// <summary>
	/// Intervals handed to BTCore's frame-interval setters for the middle of the table, the
	/// player's side and the enemy's side. SetFromBall refreshes them from the model and then
	/// SetUserSpeedByBiasPercentage overwrites them for each enemy shot.
	/// </summary>
	public float MiddleFrameInterval = 0.023f;
	public float PlayerSideFrameInterval = 0.023f;
	public float EnemySideFrameInterval = 0.023f;
	/// <summary>
	/// Created once and reused by every pause check in the coroutines, so those checks do not build
	/// a new yield object each time.
	/// </summary>
	WaitForEndOfFrame WaitForEndOfFrameDelay = new WaitForEndOfFrame();

	/// <summary>
	/// Set by SetToBall when the player's swing lands early enough in the sprite sequence to count
	/// as a strong return.
	/// </summary>
	bool isHitSweetSpot;
	/// <summary>
	/// Set by LoseAnim after any lost ball. It gates OnTouchPanelClick and OnRetryBtnCLick, and
	/// only OnRetryBtnCLick clears it.
	/// </summary>
	bool isLose;
	bool isHitTooLate;

	/// <summary>
	/// Indexed by OutterStageOrder % 5, so stage 7 reuses index 2, the same colour as stage 2.
	/// </summary>
	public string[] BgColors = {"FFCB39", "7FE0EA", "FF9376", "88D0ED", "FF8F9F"};

	[Header("Share GIF")]
	public Sprite[] GIF_A3Ball;
	public Sprite[] GIF_StartBall;
	public Sprite[] GIF_BoxStep;
	public Sprite[] GIF_HandUpDown;
	public Sprite[] GIF_TwistingBum;

	/// <summary>
	/// Lets the revive offer appear at most once per match. Reset_WinGame, Reset_Retry,
	/// Reset_EnterGame and Reset_EnterTutorial clear it.
	/// </summary>
	bool isThisMatchAlreadyRevive;
	/// <summary>
	/// Set only through Pause. The coroutines test it between steps and, when it is set, yield one
	/// end-of-frame before going on.
	/// </summary>
	bool isGamePause;
	/// <summary>
	/// When true, the share screen appears after every match win whatever the retry and share
	/// counters hold.
	/// </summary>
	bool isTestingShareGIF;

	/// <summary>
	/// Interval bounds that SetUserSpeedByBiasPercentage overwrites by stage band before lerping
	/// between them with the user bias.
	/// </summary>
	float EnemySide_FrameIntervalUpperBound = 0.067f;
	float EnemySide_FrameIntervalLowerBound = 0.028f;
	float Middle_FrameIntervalUpperBound = 0.040f;
	float Middle_FrameIntervalLowerBound = 0.02f;
	float PlayerSide_FrameIntervalUpperBound = 0.067f;
	float PlayerSide_FrameIntervalLowerBound = 0.027f;

	/// <summary>
	/// Indexed by OutterStageOrder % 5 in ShowHitBtn, so it needs five entries.
	/// </summary>
	public Sprite[] HitBtnSprites = new Sprite[5];

	/// <summary>
	/// Order matters here. BTCore and Revive are initialised before their delegates are hooked, and
	/// Bridge gets the model before Reset_EnterGame reads Bridge.BridgeEnemySprites and the model's
	/// rival data.
	/// </summary>
	protected override void OnViewEnable()
	{
		BTCore.Init();
		BTCore.Set_FromBall_Delegate += SetFromBall;
		BTCore.Set_ToBall_Delegate += SetToBall;
		BTCore.Lose_Delegate += Lose;
		BTCore.Touch_ManA_Table_Delegate += Touch_ManA_Table;
		BTCore.Touch_ManB_Table_Delegate += Touch_ManB_Table;

		Revive.Init();
		Revive.VideoReward_Delegate += Revive_VideoReward;
		Revive.NoThanksBtnClick_Delegate += Revive_NoThanksClick;

		ShareGIF.ShareComplete_Delegate += Share_ShareSceneCloseAnim;
		ShareGIF.CancelShare_Delegate += Share_ShareSceneCloseAnim;


		Bridge.Init(RivalModeModel);
		
		// The settings button stays hidden during the entry animation. Reset_EnterGame or
		// RuleAlertOKBtnClick shows it again once play can begin.
		Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.1f);

		// Button and swipe-panel sizes are set before either entry path shows them.
		Reset_ControlPanelToFitResolution();
		// Players who have not passed the tutorial get the tutorial prefab instead of a match.
		// Reset_EnterTutorial hides the score display for that case.
		if(TechMgr.Datastore.GameDb.isTutorialPass){
			Reset_EnterGame();
		}else{
			Reset_EnterTutorial();
			// The tutorial is loaded from Resources under the scene canvas at sibling index 8,
			// which sets where it draws among the canvas children. After 0.7 s the table fades in
			// and the tutorial is initialised with the core, bridge, model and this scene.
			GameObject tutorialObj = Instantiate(Resources.Load("Prefabs/RivalMode/RivalModeTutorial") as GameObject, m_canvas.transform);
			tutorialObj.transform.SetSiblingIndex(8);
			tutorialObj.SetActive(true);
			LeanTween.delayedCall(0.7f, () => {
				LeanTween.alpha(BTCore.TableImage.rectTransform, 1, 0.2f);
				tutorialObj.GetComponent<RivalModeTutorial>().Init(BTCore, Bridge, RivalModeModel, this);
				
			});
		}
	}

	/// <summary>
	/// Removes every delegate added in OnViewEnable, plus Revive's handlers on TechMgr.Ad, so a
	/// later enable does not stack duplicate handlers. Removing a handler that was never added does
	/// nothing.
	/// </summary>
	protected override void OnViewDisable()
	{
		BTCore.Set_FromBall_Delegate -= SetFromBall;
		BTCore.Set_ToBall_Delegate -= SetToBall;
		BTCore.Lose_Delegate -= Lose;
		BTCore.Touch_ManA_Table_Delegate -= Touch_ManA_Table;
		BTCore.Touch_ManB_Table_Delegate -= Touch_ManB_Table;

		Revive.VideoReward_Delegate -= Revive_VideoReward;
		Revive.NoThanksBtnClick_Delegate -= Revive_NoThanksClick;
		TechMgr.Ad.OnVideoOpening -= Revive.OnVideoOpen;
		TechMgr.Ad.OnVideoRewarded -= Revive.OnVideoReward;
		TechMgr.Ad.OnVideoClosed -= Revive.OnVideoClosed;
		TechMgr.Ad.OnVideoFailedToLoad -= Revive.OnVideoFailedToLoad;
		TechMgr.Ad.OnVideoLoaded -= Revive.OnVideoLoaded;

		ShareGIF.ShareComplete_Delegate -= Share_ShareSceneCloseAnim;
		ShareGIF.CancelShare_Delegate -= Share_ShareSceneCloseAnim;

		// Scores and RoundCount are zeroed here. RoundCount becomes 0, not its field default of 1,
		// which is the value every reset in this scene uses.
		PlayerScore = 0;
		EnemyScore = 0;
		RoundCount = 0;
		PlayerScoreText.text = "0";
		EnemyScoreText.text = "0";
		isGamePause = false;

		// Puts back the dark score-pad look that LoseAnim turns white and the revive and bridge
		// paths fade out.
		PlayerScorePadImage.color = OGGameUtil.HexToColor("161616FF");
		EnemyScorePadImage.color = OGGameUtil.HexToColor("161616FF");
		PlayerScoreText.color = OGGameUtil.HexToColor("161616FF");
		EnemyScoreText.color = OGGameUtil.HexToColor("161616FF");
		DotText.color = OGGameUtil.HexToColor("161616FF");
		WinLoseBallText.text = string.Empty;
		
		// Undoes anything Pause changed, so the next entry does not start with the bridge visible
		// or the controls hidden.
		Bridge.gameObject.SetActive(false);
		Bridge.Pause(false);
		Audiance.Pause(false);

		HitLeftBtnImage.gameObject.SetActive(true);
		HitRightBtnImage.gameObject.SetActive(true);
		HitLeftBtnShadowImage.gameObject.SetActive(true);
		HitRightBtnShadowImage.gameObject.SetActive(true);
		EnemyScorePadImage.gameObject.SetActive(true);
		PlayerScorePadImage.gameObject.SetActive(true);
		EnemyScoreText.gameObject.SetActive(true);
		PlayerScoreText.gameObject.SetActive(true);
		DotText.gameObject.SetActive(true);

		// Stops any running result coroutine before the shared components reset themselves for
		// leaving the scene.
		StopAllCoroutines();
		Singleton<GameMgr>.Instance.Settings.ResetOnLeaveScene();
		Ending.ResetOnLeaveScene();
		Revive.ResetOnLeaveScene();
		BTCore.ResetOnLeaveScene();
		Bridge.ResetOnLeaveScene();
		ShareGIF.ResetOnLeaveScene();
	}

	/// <summary>
	/// Handler for BTCore.Set_FromBall_Delegate, the start of an enemy shot. ManB first moves to
	/// the spot SetToBall chose. Then either the enemy misses because the round goal is reached, or
	/// the next shot's target on the player side, its sprite sequence and its speed are set.
	/// </summary>
	public void SetFromBall()
	{ 
		BTCore.ManBCurPos = BTCore.ManBNextPos;
		// The goal is reached when RoundCount equals Level_Goal(). For example, with a goal of 4,
		// the fourth return counted by SetToBall makes this shot the enemy's miss, and the player
		// scores.
		if(RivalModeModel.Level_Goal() - RoundCount == 0){
			BTCore.SequenceState = Core.SequenceStates.ManBLose;
			// Trail and sequence share one name built from the positions, for example "Lose-A1-B2
			// Image" when the player hit from A1 and ManB is at B2.
			BTCore.ChangeTrailImage("Lose-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");
			BTCore.ChangeSequence("Lose-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");
			BTCore.SetLoseBallFrameInterval(0.04f);
			PlayerScore++;
			CurStageOrder++;
			StartCoroutine("WinAnim");
		}else{
			// Takes this round's data out of the model by RoundCount, so each round index is
			// consumed once per ball.
			BTCore.SequenceState = Core.SequenceStates.From;
			CurRoundData = RivalModeModel.Level_GetRoundDataAndDelete(RoundCount);
			MiddleFrameInterval = RivalModeModel.middleFrameInterval;
			PlayerSideFrameInterval = RivalModeModel.playerSideFrameInterval;
			// ChangeUserBiasPercentage must run first because SetUserSpeedByBiasPercentage reads
			// the GameDb.UserBiasPercentage it writes.
			ChangeUserBiasPercentage();
			SetUserSpeedByBiasPercentage();

			// After stage 1 the Galaxy standing table is used, otherwise the Normal one. Each
			// table maps ManB's position to the left and right targets on the player side, so it
			// needs an entry for every ManB position.
			if(TechMgr.Datastore.GameDb.OutterStageOrder > 1){
				if(CurRoundData.IsFromLeft){        
					BTCore.ManAHitPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManBCurPos).ToLeft;
				}else{
					BTCore.ManAHitPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManBCurPos).ToRight;
				}
			}else{
				if(CurRoundData.IsFromLeft){
					BTCore.ManAHitPos = BTCore.ManStandingInfoList_Normal.Find(x => x.From == BTCore.ManBCurPos).ToLeft;
				}else{
					BTCore.ManAHitPos = BTCore.ManStandingInfoList_Normal.Find(x => x.From == BTCore.ManBCurPos).ToRight;
				}
			}

			// Shots from B2 ignore the round data. Random.Range(1,4) returns 1, 2 or 3, so values
			// 2 and 3 send the ball to A1 and 1 sends it to A3, about two in three to A1.
			if(BTCore.ManBCurPos == "B2"){
				int index = UnityEngine.Random.Range(1,4);
				if(index >= 2){
					BTCore.ManAHitPos = "A1";
				}else{
					BTCore.ManAHitPos = "A3";
				}
			}
			
			// Shots from B2 or B3 always become Fast with SpeedType.Nothing, so they never use the
			// slow curve or the impulse speeds below.
			if(BTCore.ManBCurPos == "B2" || BTCore.ManBCurPos == "B3"){
				CurRoundData.MovementType = MovementType.Fast;
				CurRoundData.SpeedType = SpeedType.Nothing;
				BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.85f);
			}

			// A slow shot plays the "-Slow" sequence through two chained tweens. The first raises
			// the interval from 0.4× to 1× the middle value over 6× that value in seconds; the
			// second then moves it to a fixed 0.024 over 5× the middle value. With a middle value
			// of 0.03, that is 0.012→0.03 over 0.18 s, then →0.024 over 0.15 s.
			if(CurRoundData.MovementType == MovementType.Slow){
				BTCore.ChangeTrailImage("From-"+ BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + "-Slow Image");
				BTCore.ChangeSequence("From-"+ BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + "-Slow Image");
				LeanTween.value(gameObject, (float obj) => {
					BTCore.SetFromBallFrameInterval(obj);
				}, MiddleFrameInterval * 0.4f, MiddleFrameInterval, MiddleFrameInterval * 6f).setOnComplete(() => {
					LeanTween.value(gameObject, (float obj) => {
						BTCore.SetFromBallFrameInterval(obj);
					}, MiddleFrameInterval, 0.024f, MiddleFrameInterval * 5f);
				});
			}else{
				BTCore.ChangeTrailImage("From-"+ BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + " Image");
				BTCore.ChangeSequence("From-"+ BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + " Image");
				Debug.Log(MiddleFrameInterval);
				// Impulse shots start faster as stages rise: the multiplier is 0.4 up to stage 3,
				// 0.3 for stages 4–5, 0.27 for 6–7 and 0.24 from 8. The player-side interval, used
				// later by Touch_ManA_Table, is cut to 0.7× (0.64× from stage 8). For example, a
				// middle value of 0.03 at stage 6 starts at 0.0081.
				if(CurRoundData.SpeedType == SpeedType.ImpulseEaseOut){
					if(TechMgr.Datastore.GameDb.OutterStageOrder <= 3){
						BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.4f);
						PlayerSideFrameInterval = PlayerSideFrameInterval * 0.7f;
					}else if(TechMgr.Datastore.GameDb.OutterStageOrder > 3 && TechMgr.Datastore.GameDb.OutterStageOrder <= 5){
						BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.3f);
						PlayerSideFrameInterval = PlayerSideFrameInterval * 0.7f;
					}else if(TechMgr.Datastore.GameDb.OutterStageOrder > 5 && TechMgr.Datastore.GameDb.OutterStageOrder <= 7){
						BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.27f);
						PlayerSideFrameInterval = PlayerSideFrameInterval * 0.7f;
					}else if(TechMgr.Datastore.GameDb.OutterStageOrder > 7){
						BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.24f);
						PlayerSideFrameInterval = PlayerSideFrameInterval * 0.64f;
					}
				}else{
					// Every other speed type plays the whole shot and the player-side bounce at
					// 0.9× the computed intervals.
					BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.9f);
					PlayerSideFrameInterval = PlayerSideFrameInterval * 0.9f;
				}
			}
		}
	}

	/// <summary>
	/// Handler for BTCore.Set_ToBall_Delegate, the start of the player's return. It counts the
	/// return, picks where ManB will stand, and sets the return's speed from how early in the swing
	/// sequence the hit landed.
	/// </summary>
	public void SetToBall()
	{
		// The count rises before the goal check, so with a goal of 3 the third return sets
		// IsManBLoseAtThisRound, and the following SetFromBall call plays the enemy's miss.
		RoundCount++;
		NextRoundData = RivalModeModel.Level_GetNextRoundData();

		if(RivalModeModel.Level_Goal() - RoundCount == 0){
			BTCore.IsManBLoseAtThisRound = true;
		}

		// Random.Range with integer bounds excludes the upper one, so index is 0 or 1 with even
		// odds, choosing the left or right target from the standing table.
		int index = UnityEngine.Random.Range(0,2);

		if(TechMgr.Datastore.GameDb.OutterStageOrder > 1){
			if(index == 0){
				BTCore.ManBNextPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManAHitPos).ToLeft;
			}else{
				BTCore.ManBNextPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManAHitPos).ToRight;
			}
		}else{
			if(index == 0){
				BTCore.ManBNextPos = BTCore.ManStandingInfoList_Normal.Find(x => x.From == BTCore.ManAHitPos).ToLeft;
			}else{
				BTCore.ManBNextPos = BTCore.ManStandingInfoList_Normal.Find(x => x.From == BTCore.ManAHitPos).ToRight;
			}
		}
		
			// Returns hit from A2 always go to B1, whatever the random pick was.
			if(BTCore.ManAHitPos == "A2")
				BTCore.ManBNextPos = "B1";
		
		// The enemy swings softly only when the next round is Slow and ManB is not heading to B3.
		// Every other case swings hard, which matches SetFromBall forcing B3 shots to Fast.
		if(NextRoundData.MovementType == MovementType.Slow && BTCore.ManBNextPos != "B3"){
			BTCore.IsSwingHard = false;
		}else{
			BTCore.IsSwingHard = true;
		}

		// Names follow "To-<hit>-<target> Image", for example "To-A3-B1 Image".
		BTCore.ChangeTrailImage("To-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");
		BTCore.ChangeSequence("To-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");

		// A hit counts as the sweet spot when the sprite index is below hitBackStartFrame + 6.
		// With a start frame of 10, index 15 is sweet and 16 is not. A sweet hit plays at 0.4× the
		// model's middle interval with the force sound; a late one plays at 0.7×. Both use the
		// model's value, not the bias-adjusted MiddleFrameInterval.
		if(BTCore.curSpriteIndex_Getter < (BTCore.hitBackStartFrame + 6)){
			BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 0.4f);
			isHitSweetSpot = true;
			Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.ManAUseForce);
		}else{
			BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 0.7f);
			isHitSweetSpot = false;
		}
	}

	/// <summary>
	/// Handler for BTCore.Lose_Delegate. The enemy scores and LoseAnim starts by name, so
	/// OnTouchPanelClick, and LoseAnim itself, can stop it by that name.
	/// </summary>
	public void Lose()
	{
		EnemyScore++;
		Singleton<GameMgr>.Instance.Settings.SetBgColor(Color.white, 0.3f);
		StartCoroutine("LoseAnim");
	}

	/// <summary>
	/// Handler for the ball landing on the player's side. A ball aimed at A3 switches straight to
	/// the player-side interval: 1.0× when ManB is at B3, 1.3× at B2, and no change from B1. Any
	/// other target eases from the middle interval to the player-side one over 0.06 s.
	/// </summary>
	public void Touch_ManA_Table()
	{
			if(BTCore.ManAHitPos == "A3"){
				if(BTCore.ManBCurPos == "B3"){
					BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval * 1.0f);
				}else if(BTCore.ManBCurPos == "B2"){
					BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval * 1.3f);
				}
			}else{
				LeanTween.value(gameObject, (float obj) => {
					BTCore.SetFromBallFrameInterval(obj);
				}, MiddleFrameInterval, PlayerSideFrameInterval, 0.06f);
			}
		
	}

	/// <summary>
	/// Handler for the return landing on the enemy's side. Whichever branch runs, the ball slows to
	/// 1.1× the model's middle interval.
	/// </summary>
	public void Touch_ManB_Table()
	{
		if(isHitSweetSpot){
			BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 1.1f);
		}else{
			BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 1.1f);
		}
	}

	/// <summary>
	/// Called when a rewarded video grants a revive. It turns the board back from the black lose
	/// look (table, swing sequence, trail colour, win/lose poses) to the normal start positions
	/// with ManA and ManB at A1 and B1, then runs ReviveAnim. OnTouchPanelClick repeats the same
	/// reset.
	/// </summary>
	public void Revive_VideoReward()
	{	
		Revive.gameObject.SetActive(false);
		// Cancels any fade still running on the miss text so it cannot reappear over the restarted
		// board.
		LeanTween.cancel(BTCore.MissHitInfoText.gameObject);
		BTCore.BallTrailImageTmp.enabled = false;
		BTCore.SequenceState = Core.SequenceStates.From;
		BTCore.ManAImage.enabled = true;
		BTCore.ManBImage.enabled = true;
		BTCore.ManAWinLoseImage.enabled = false;
		BTCore.ManBWinLoseImage.enabled = false;
		BTCore.ManASwingSequenceTmp = BTCore.NormalSwingSequence;
		BTCore.TableImage.sprite = BTCore.NormalTableSprite;
		BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
		BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];
		BTCore.ManAImage.rectTransform.transform.localPosition = new Vector3(-387.6f, -240, 0);
		BTCore.ManBImage.rectTransform.transform.localPosition = new Vector3(543.93f, 489.1f, 0);
		BTCore.BallTrailImageTmp.color = Color.black;
		BTCore.ManACurPos = "A1";
		BTCore.ManBCurPos = "B1";
		BTCore.ManAHitPos = "A1";

		BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");
		BgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
		Singleton<GameMgr>.Instance.Settings.SetBgColor(OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]), 0.7f);
		EnemyScorePadImage.color = OGGameUtil.HexToColor("161616FF");
		PlayerScorePadImage.color = OGGameUtil.HexToColor("161616FF");
		EnemyScoreText.color = OGGameUtil.HexToColor("161616FF");
		PlayerScoreText.color = OGGameUtil.HexToColor("161616FF");
		DotText.color = OGGameUtil.HexToColor("161616FF");
		WinLoseBallText.color = OGGameUtil.HexToColor("16161600");
		StartCoroutine("ReviveAnim");
	}

	/// <summary>
	/// Finishes what LoseAnim skipped when it stopped itself to offer the revive. After 0.5 s it
	/// opens the bridge lose screen with a random rival win word and the current, previous and next
	/// rivals. Another 0.5 s later it shows the rival's first-look sprite and hides the score
	/// display.
	/// </summary>
	public void Revive_NoThanksClick()
	{
		LeanTween.delayedCall(0.5f, ()=>{
			StartCoroutine(Bridge.BridgeShowUpWhenLose(0.2f, OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]), 
		                                         RivalModeModel.RivalWinWord[UnityEngine.Random.Range(0, RivalModeModel.RivalWinWord.Length)],
		                                         RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder),
		                                         RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder - 1),
		                                         RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder + 1)));

			LeanTween.delayedCall(0.5f, ()=>{
				BTCore.ManBFirstLookImage.sprite = Bridge.BridgeEnemySprites[RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder).SpriteIndex];
				BTCore.ManBFirstLookImage.enabled = true;
                BTCore.ManBImage.enabled = false;
                BTCore.BallTrailImageTmp.enabled = false;

                PlayerScoreText.color = OGGameUtil.HexToColor("16161600");
                EnemyScoreText.color = OGGameUtil.HexToColor("16161600");
                DotText.color = OGGameUtil.HexToColor("16161600");
                PlayerScorePadImage.color = OGGameUtil.HexToColor("16161600");
                EnemyScorePadImage.color = OGGameUtil.HexToColor("16161600");
			});
		});
	}

	/// <summary>
	/// Bound to both ShareGIF's complete and cancel delegates, so either way the flow continues
	/// with ShareSceneCloseAnim, the rest of WinAnim that WinAnim skipped by stopping itself.
	/// </summary>
	public void Share_ShareSceneCloseAnim()
	{
		StartCoroutine("ShareSceneCloseAnim");
	}

	/// <summary>
	/// Resumes play after a rule popup, opened either by Reset_EnterGame or by the stage-5 step in
	/// WinAnim or ShareSceneCloseAnim, both of which stop themselves first. The popup is hidden at
	/// once. The settings button returns after 0.15 s and the rally starts after 0.3 s. A further
	/// 1.75 s later the rival's first-look sprite hops, controls unlock, and the popup is
	/// destroyed.
	/// </summary>
	public void RuleAlertOKBtnClick()
	{
		ruleGameObjTmp.SetActive(false);
		LeanTween.delayedCall(0.15f,()=>{
			Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.1f);
		});
		LeanTween.delayedCall(0.3f,()=>{
			BTCore.StartRun(true);
			LeanTween.delayedCall(1.75f,()=>{
				LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y + 30, 0.05f).
										setLoopPingPong(1)
										.setOnComplete(
											()=>{
												BTCore.ManBFirstLookImage.enabled = false;
												BTCore.ManBImage.enabled = true;
											}
										);
				TouchBlockEnable(false);
				ShowHitBtn(1);
				Destroy(ruleGameObjTmp);
			});
		});
	}

	/// <summary>
	/// Swings in place, without the repositioning that GoLeft and GoRight do.
	/// </summary>
	public void OnBtnClick()
	{
		BTCore.ManASwing();
	}

	/// <summary>
	/// Plays a lost ball. The board switches to the black look, ManA and ManB take their lose and
	/// win poses, and the retry count is recorded. A lost match then leads to the revive offer or
	/// the bridge lose screen. A ball lost mid-match instead makes the touch panel tappable and
	/// shows why the ball was missed.
	/// </summary>
	IEnumerator LoseAnim()
	{
		// Each pause check waits a single end-of-frame when paused and then carries on.
		if(isGamePause)
			yield return WaitForEndOfFrameDelay;
		
		// Hides the hit buttons at once so no further taps land during the animation.
		HideHitBtnImmidiatly();
		BTCore.TableImage.sprite = BTCore.BlackTableSprite;
		BTCore.ManBImage.sprite = BTCore.BlackSwingSequence[0];
		BTCore.SetLoseBallFrameInterval(0.07f);

        // ManA's idle sprite is swapped only when no swing is running. Later swings still use the
        // black set, because ManASwingSequenceTmp changes below.
        if(!BTCore.IsInSwingColddown)
            BTCore.ManAImage.sprite = BTCore.BlackSwingSequence[0];
		
		BTCore.ManASwingSequenceTmp = BTCore.BlackSwingSequence;
		BTCore.BallTrailImageTmp.color = Color.white;
		BgImage.color = OGGameUtil.HexToColor("161616FF");
		PlayerScorePadImage.color = Color.white;
		EnemyScorePadImage.color = Color.white;
		PlayerScoreText.color = Color.white;
		EnemyScoreText.color = Color.white;
		DotText.color = Color.white;
		WinLoseBallText.color = Color.white;
		EnemyScoreText.text = EnemyScore + string.Empty;
		PlayerScoreText.text = PlayerScore + string.Empty;
		// A match ends at 3 enemy points on stages 0–4 and at 5 from stage 5, the same thresholds
		// the match-lost branch below tests.
		if(TechMgr.Datastore.GameDb.OutterStageOrder <= 4){
			if(EnemyScore == 3){
				WinLoseBallText.text = "Lose Game";
			}else{
				WinLoseBallText.text = "Lose Ball";
			}
		}else{
			if(EnemyScore == 5){
				WinLoseBallText.text = "Lose Game";
			}else{
				WinLoseBallText.text = "Lose Ball";
			}
		}
		WinLoseBallText.rectTransform.localPosition = new Vector3(0,740.25f,0);
		WinLoseBallText.enabled = true;
		Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Lose);
		BTCore.ManASurpriseImage.enabled = true;

		Singleton<OGAnimation>.Instance.Shake(EnemyScorePadImage.gameObject, 0.2f, 0.4f);
		LeanTween.scale(BTCore.ManASurpriseImage.gameObject, new Vector3(3, 2.4f, 0), 0.3f).setEase(LeanTweenType.easeOutBounce);

		yield return new WaitForSeconds(0.7f);

		if(isGamePause)
			yield return WaitForEndOfFrameDelay;
		
		// Blocks touches while the pose plays, so swipes and taps cannot reach the board.
		TouchBlockEnable(true);

		// A2 and A3 share x = 0, matching GoRight, which slides ManA to x = 0 for both positions.
		// B2 and B3 share a position the same way.
		switch(BTCore.ManACurPos){
			case "A1":
			BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(-331f, -424.5f, 0);
			break;
			case "A2":
			BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0f, -424.5f, 0);
			break;
			case "A3":
			BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0f, -424.5f, 0);
			break;
		}

		switch(BTCore.ManBCurPos){
			case "B1":
			BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(404.5f, 253.5f, 0);
			break;
			case "B2":
			BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.3f, 253.5f, 0);
			break;
			case "B3":
			BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.3f, 253.5f, 0);
			break;
		}
		
		BTCore.ManAImage.enabled = false;
		BTCore.ManAA3Image.enabled = false;
		BTCore.ManBImage.enabled = false;
		BTCore.ManAWinLoseImage.sprite = BTCore.BlackManLoseSprite;
		BTCore.ManBWinLoseImage.sprite = BTCore.BlackManWinSprite;
		BTCore.ManAWinLoseImage.color = new Color(1,1,1,1);
		BTCore.ManBWinLoseImage.color = new Color(1,1,1,1);
		BTCore.ManBWinLoseImage.SetNativeSize();
		BTCore.ManAWinLoseImage.SetNativeSize();
		BTCore.ManAWinLoseImage.enabled = true;
		BTCore.ManBWinLoseImage.enabled = true;
		BTCore.ManASurpriseImage.enabled = false;
		
		if(isGamePause)
			yield return WaitForEndOfFrameDelay;

		LeanTween.moveLocalY(BTCore.ManBWinLoseImage.gameObject, BTCore.ManBWinLoseImage.rectTransform.localPosition.y + 50, 0.07f).setLoopPingPong(2);	
		isLose = true;
		// Retries are counted per stage and score, at index stage*5 + PlayerScore. For example,
		// losing at stage 3 with 2 points increments index 17. Scores below a win reach 4 on later
		// stages, so each stage needs five slots.
		TechMgr.Datastore.GameDb.StageRetryCount[TechMgr.Datastore.GameDb.OutterStageOrder*5+PlayerScore]++;

		// Match lost: analytics are posted, the stage retry count rises, and the result text fades
		// 1.5 s later, when the save also happens.
		if(
			(TechMgr.Datastore.GameDb.OutterStageOrder <= 4 && EnemyScore == 3) || 
			(TechMgr.Datastore.GameDb.OutterStageOrder > 4 && EnemyScore == 5)){
			TechMgr.Analytics.PostDataToServer();
			TechMgr.Datastore.GameDb.OutterStageRetryCount[TechMgr.Datastore.GameDb.OutterStageOrder]++;
			LeanTween.delayedCall(1.5f, ()=>{
				LeanTween.textAlpha(WinLoseBallText.rectTransform, 0, 0.25f).setOnComplete(()=>{
					WinLoseBallText.enabled = false;
				});
			});

			yield return new WaitForSeconds(1.5f);

			TechMgr.Datastore.SaveGameDbToDisk();

			if(isGamePause)
				yield return WaitForEndOfFrameDelay;

			// Swipe panels stop responding from here; OnRetryBtnCLick turns them back on.
			GoLeftPanel.enabled = false;
			GoRightPanel.enabled = false;
			Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.2f);

			// The revive is offered only in close matches: 2 points on stages 0–4, or 3 or 4
			// points later. It also needs a stage above 0, no earlier revive this match, and a
			// video available.
			if(
				(TechMgr.Datastore.GameDb.OutterStageOrder <= 4 && PlayerScore == 2) || 
				(TechMgr.Datastore.GameDb.OutterStageOrder > 4 && (PlayerScore == 3 || PlayerScore == 4))
			  )
			{
				if(!isThisMatchAlreadyRevive && TechMgr.Datastore.GameDb.OutterStageOrder > 0 && TechMgr.Ad.HasVideo()){
					isThisMatchAlreadyRevive = true;
					Revive.gameObject.SetActive(true);
					Revive.BallImage.rectTransform.localPosition = new Vector3(0, 496.5f, 0);
					Revive.ShowUpReviveScene();
					// StopCoroutine by name ends this coroutine, so the bridge lose screen below
					// does not run. Revive_NoThanksClick shows it if the player declines, and
					// Revive_VideoReward restores the board if the player accepts.
					StopCoroutine("LoseAnim");
					yield return new WaitForEndOfFrame();
				}
			}
			
			// With no revive, the bridge lose screen opens directly, with a random rival win word
			// and the neighbouring rivals.
			StartCoroutine(Bridge.BridgeShowUpWhenLose(0.2f, OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]), 
				RivalModeModel.RivalWinWord[UnityEngine.Random.Range(0, RivalModeModel.RivalWinWord.Length)],
				RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder),
				RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder - 1),
				RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder + 1)));
			
			yield return new WaitForSeconds(0.5f);
			
			if(isGamePause)
				yield return WaitForEndOfFrameDelay;
			
			// Same step as the inner delayed call in Revive_NoThanksClick: the rival's first-look
			// sprite replaces ManB and the score display fades out.
			BTCore.ManBFirstLookImage.sprite = Bridge.BridgeEnemySprites[RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder).SpriteIndex];
			BTCore.ManBFirstLookImage.enabled = true;
			BTCore.ManBImage.enabled = false;
			BTCore.BallTrailImageTmp.enabled = false;
			PlayerScoreText.color = OGGameUtil.HexToColor("16161600");
			EnemyScoreText.color = OGGameUtil.HexToColor("16161600");
			DotText.color = OGGameUtil.HexToColor("16161600");
			PlayerScorePadImage.color = OGGameUtil.HexToColor("16161600");
			EnemyScorePadImage.color = OGGameUtil.HexToColor("16161600");
			yield return new WaitForSeconds(1.1f);

			if(isGamePause)
				yield return WaitForEndOfFrameDelay;
		}else{
 
			// Ball lost but match still running. The touch panel now catches taps, which reach
			// OnTouchPanelClick (it only acts while isLose is set), and the touch block lifts so
			// that tap can get through.
			TouchPanel.raycastTarget = true;
			TouchBlockEnable(false);
			yield return new WaitForSeconds(0.5f);
			
			if(isGamePause)
				yield return WaitForEndOfFrameDelay;
			
			// Shows "missed!" first. If BTCore recorded a reason, that text fades out and is
			// replaced by the late, early or wrong-side message.
			BTCore.MissHitInfoText.color = Color.white;
			BTCore.MissHitInfoText.text = "missed!";
			LeanTween.textAlpha(BTCore.MissHitInfoText.rectTransform, 1f, 0.18f);
			yield return new WaitForSeconds(0.35f);
			
			if(isGamePause)
				yield return WaitForEndOfFrameDelay;
			
			if(BTCore.MissHitInfo != Core.MissHitState.None){
				LeanTween.textAlpha(BTCore.MissHitInfoText.rectTransform, 0f, 0.18f);
				yield return new WaitForSeconds(0.18f);
				
				if(isGamePause)
					yield return WaitForEndOfFrameDelay;
				
				switch(BTCore.MissHitInfo){
					case Core.MissHitState.TooLate:
					BTCore.MissHitInfoText.text = "Tap too late!";
					break;
					case Core.MissHitState.TooEarly:
					BTCore.MissHitInfoText.text = "Tap too early!";
					break;
					case Core.MissHitState.WrongSide:
					BTCore.MissHitInfoText.text = "Wrong side!";
					break;
				}
				LeanTween.textAlpha(BTCore.MissHitInfoText.rectTransform, 1f, 0.18f);
			}
		}
		
		// Both branches save here unless the coroutine stopped itself for the revive or was
		// stopped by OnTouchPanelClick.
		TechMgr.Datastore.SaveGameDbToDisk();
	}

	/// <summary>
	/// Plays a won ball, started by SetFromBall after the player scores. Both poses are shown and
	/// the score updates. A won match continues through the optional share screen, the bridge, the
	/// next rival and an optional stage-5 rule popup before play restarts; a ball won mid-match
	/// just resets the board and serves again.
	/// </summary>
	IEnumerator WinAnim()
	{
		if(isGamePause)
			yield return WaitForEndOfFrameDelay;

		// The poses reuse LoseAnim's position table, but the sprites are swapped below: the player
		// gets the win sprite and the enemy the lose sprite.
		BTCore.ManBSurpriseImage.enabled = true;
		switch(BTCore.ManACurPos){
			case "A1":
			BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(-331f, -424.5f, 0);
			break;
			case "A2":
			BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0f, -424.5f, 0);
			break;
			case "A3":
			BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0f, -424.5f, 0);
			break;
		}
		switch(BTCore.ManBCurPos){
			case "B1":
			BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(404.5f, 253.5f, 0);
			break;
			case "B2":
			BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.3f, 253.5f, 0);
			break;
			case "B3":
			BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.3f, 253.5f, 0);
			break;
		}

		TouchBlockEnable(true);
		yield return new WaitForSeconds(1.1f);

		if(isGamePause)
			yield return WaitForEndOfFrameDelay;

		BTCore.ManBSurpriseImage.enabled = false;
		BTCore.ManAImage.enabled = false;
		BTCore.ManBImage.enabled = false;
		BTCore.ManBWinLoseImage.color = new Color(1,1,1,1);
		BTCore.ManAWinLoseImage.color = new Color(1,1,1,1);
		BTCore.ManAWinLoseImage.enabled = true;
		BTCore.ManBWinLoseImage.enabled = true;
		BTCore.ManAWinLoseImage.sprite = BTCore.NormalWinSprite;
		BTCore.ManBWinLoseImage.sprite = BTCore.NormalLoseSprite;
		LeanTween.moveLocalY(BTCore.ManAWinLoseImage.gameObject, BTCore.ManAWinLoseImage.gameObject.transform.localPosition.y + 50, 0.07f).setLoopPingPong(2);	
		BTCore.ManAWinLoseImage.SetNativeSize();
		BTCore.ManBWinLoseImage.SetNativeSize();

		yield return new WaitForSeconds(0.15f);

		if(isGamePause)
			yield return WaitForEndOfFrameDelay;

		WinLoseBallText.rectTransform.localPosition = new Vector3(0,685,0);
		WinLoseBallText.color = OGGameUtil.HexToColor("16161600");
		WinLoseBallText.enabled = true;
		
		// A match is won at 3 player points on stages 0–4 and at 5 from stage 5.
		if(
			( (TechMgr.Datastore.GameDb.OutterStageOrder <= 4 && PlayerScore == 3) ||
			 (TechMgr.Datastore.GameDb.OutterStageOrder > 4 && PlayerScore == 5) ) 
		){
			TechMgr.Analytics.PostDataToServer();
			WinLoseBallText.text = "Win Game";
			PlayerScoreText.text = PlayerScore + string.Empty;
			LeanTween.scale(PlayerScorePadImage.gameObject, new Vector3(1.2f,1.2f,1.2f), 0.6f).setEase(LeanTweenType.easeOutElastic);
			yield return new WaitForSeconds(0.25f);

			if(isGamePause)
				yield return WaitForEndOfFrameDelay;

			LeanTween.textAlpha(WinLoseBallText.rectTransform, 1f, 0.25f);
			LeanTween.moveLocalY(WinLoseBallText.gameObject, 740.25f, 0.25f).setEase(LeanTweenType.easeOutSine);
			HideHitBtnManually();
			Audiance.gameObject.SetActive(true);
			Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.1f);

			// Odd stages show the Middle audience pattern with an extra 0.2 s wait; even stages
			// show Common with no wait.
			if(TechMgr.Datastore.GameDb.OutterStageOrder % 2 == 1){
				Audiance.Show(RivalModeAudiance.Pattern.Middle);
				yield return new WaitForSeconds(0.2f);
			}else{
				Audiance.Show(RivalModeAudiance.Pattern.Common);
			}

			Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Herray);
			yield return new WaitForSeconds(0.5f);
			TechMgr.Datastore.SaveGameDbToDisk();
			
			if(isGamePause)
				yield return WaitForEndOfFrameDelay;
		}else{
			// A ball won mid-match: the text rises into place and the player's score pad pulses
			// once.
			WinLoseBallText.text = "Win a Ball";
			PlayerScoreText.text = PlayerScore + string.Empty;
			HideHitBtnImmidiatly();
			LeanTween.textAlpha(WinLoseBallText.rectTransform, 1f, 0.25f);
			LeanTween.moveLocalY(WinLoseBallText.gameObject, 740.25f, 0.25f).setEase(LeanTweenType.easeOutSine);
			yield return new WaitForSeconds(0.25f);

			if(isGamePause)
				yield return WaitForEndOfFrameDelay;

			LeanTween.scale(PlayerScorePadImage.gameObject, new Vector3(1.2f,1.2f,1.2f), 0.1f).setLoopPingPong(1);	
		}
		
		yield return new WaitForSeconds(0.8f);

		if(isGamePause)
			yield return WaitForEndOfFrameDelay;

		LeanTween.moveLocalY(WinLoseBallText.gameObject, 840.25f, 0.25f).setEase(LeanTweenType.easeOutSine);
		LeanTween.textAlpha(WinLoseBallText.rectTransform, 0f, 0.25f);

		// Match won: the audience leaves and the flow moves to sharing or straight to the bridge.
		if(
			(TechMgr.Datastore.GameDb.OutterStageOrder <= 4 && PlayerScore == 3) || 
			(TechMgr.Datastore.GameDb.OutterStageOrder > 4 && PlayerScore == 5)
		  )
		{
			yield return new WaitForSeconds(0.4f);
			Audiance.Hide();
			yield return new WaitForSeconds(0.15f);

			if(isGamePause)
				yield return WaitForEndOfFrameDelay;

			// The share screen shows when this stage has been retried 5 or more times, when at
			// least three stages have passed since the last share, or when testing. For example, a
			// last share at stage 2 with the current stage 5 gives 3, so it shows and 5 is stored.
			if(TechMgr.Datastore.GameDb.OutterStageRetryCount[TechMgr.Datastore.GameDb.OutterStageOrder] >= 5 
			   || TechMgr.Datastore.GameDb.OutterStageOrder - TechMgr.Datastore.GameDb.RivalMode_LastShareShowsUp >= 3
			   || isTestingShareGIF)
			{
				TechMgr.Datastore.GameDb.RivalMode_LastShareShowsUp = TechMgr.Datastore.GameDb.OutterStageOrder;
				ShareGIF.gameObject.SetActive(true);
				ShareGIF.gameObject.transform.localPosition = new Vector3(2000,0,0);

				// The GIF index cycles 1 to 4. After case 4 it becomes 5, and the next time it is
				// reset to 1 before the switch.
				if(TechMgr.Datastore.GameDb.RivalMode_CurShareGIFIndex >= 5)
					TechMgr.Datastore.GameDb.RivalMode_CurShareGIFIndex = 1;
				
				switch(TechMgr.Datastore.GameDb.RivalMode_CurShareGIFIndex){
					case 1:{
						ShareGIF.SetShareGIF("Today's <color=\"#FFCB39FF\">GIF</color>","This is the Ping Pong King Dance.\nShare please?",GIF_BoxStep, 0.075f, 1);
						break;
					}case 2:{
						ShareGIF.SetShareGIF("Today's <color=\"#FFCB39FF\">GIF</color>","We worked day and night for 8 months.\nHelp us share?",GIF_HandUpDown, 0.075f, 2);
						break;
					}case 3:{
						ShareGIF.SetShareGIF("Special Move","Share this special move to your friends today to spread the joy of the game!",GIF_A3Ball, 0.075f, 3);
						break;
					}case 4:{
						ShareGIF.SetShareGIF("Today's <color=\"#FFCB39FF\">GIF</color>","Share this funny gif,\nothers will laugh,I promise.",GIF_TwistingBum, 0.075f, 4);
						break;
					}
				}
				TechMgr.Datastore.GameDb.RivalMode_CurShareGIFIndex++;
				ShareGIF.ShowShareScene();
				// Stopping here hands the rest of the flow to ShareSceneCloseAnim, which
				// ShareGIF's complete or cancel delegate starts.
				StopCoroutine("WinAnim");
				yield return new WaitForEndOfFrame();
			}

			// Bridge becomes active and the board, poses and scores fade out together over 0.3 s.
			Bridge.gameObject.SetActive(true);

			LeanTween.alpha(BTCore.ManAImage.rectTransform, 0f, 0.3f);
			LeanTween.alpha(BTCore.ManBImage.rectTransform, 0f, 0.3f);
			LeanTween.alpha(PlayerScorePadImage.rectTransform, 0f, 0.3f);
			LeanTween.alpha(EnemyScorePadImage.rectTransform, 0f, 0.3f);
			LeanTween.alpha(BTCore.TableImage.rectTransform, 0f, 0.3f);
			LeanTween.alpha(BTCore.ManAImage.rectTransform, 0f, 0.3f);
			LeanTween.alpha(BTCore.ManBImage.rectTransform, 0f, 0.3f);
			LeanTween.alpha(BTCore.ManAWinLoseImage.rectTransform, 0f, 0.3f);
			LeanTween.alpha(BTCore.ManBWinLoseImage.rectTransform, 0f, 0.3f);
			LeanTween.textAlpha(PlayerScoreText.rectTransform, 0f, 0.3f);
			LeanTween.textAlpha(EnemyScoreText.rectTransform, 0f, 0.3f);
			LeanTween.textAlpha(DotText.rectTransform, 0f, 0.3f);

			Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.2f);
			yield return new WaitForSeconds(0.5f);
			
			if(isGamePause)
				yield return WaitForEndOfFrameDelay;

			// ManB is parked off screen at x = 2500 so it can slide back in for the next rival.
			BTCore.ManBImage.rectTransform.localPosition = new Vector3(2500f, BTCore.ManBImage.rectTransform.localPosition.y,0);

			Bridge.BridgeShowUp(0.2f, OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]),
			                    RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder),
			                    RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder - 1),
			                    RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder + 1));
			yield return new WaitForSeconds(0.5f);

			if(isGamePause)
				yield return WaitForEndOfFrameDelay;

			BTCore.BallTrailImageTmp.enabled = false;
			Bridge.ChangeMiddleEnemyToLoseSprite();
			yield return new WaitForSeconds(1.5f);
			
			
			if(isGamePause)
				yield return WaitForEndOfFrameDelay;

			// Stage 9 is the last. Winning it marks all levels complete, shows the ending, hides
			// the bridge and stops the coroutine without advancing.
			if(TechMgr.Datastore.GameDb.OutterStageOrder == 9){
				TechMgr.Datastore.GameDb.isAllLevelComplete = true;
				Ending.gameObject.SetActive(true);
				Ending.Show();
				yield return new WaitForSeconds(2f);

				if(isGamePause)
					yield return WaitForEndOfFrameDelay;

				Bridge.BridgeHide();
				StopCoroutine("WinAnim");
				yield return new WaitForEndOfFrame();
			}else{
				Bridge.ChangeToNextChallenger(TechMgr.Datastore.GameDb.OutterStageOrder, RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder+1));
			}

			// Scores are reset before LoadLevelProb, so the index is the new stage times five. For
			// example, winning stage 3 moves to stage 4 and loads 20.
			Reset_WinGame();
			// The stage never rises past 9 here, which keeps BgColors, HitBtnSprites and the "#"
			// label within their ranges.
			if(TechMgr.Datastore.GameDb.OutterStageOrder < 9){
				TechMgr.Datastore.GameDb.OutterStageOrder++;
			}
			RivalModeModel.LoadLevelProb(TechMgr.Datastore.GameDb.OutterStageOrder*5+PlayerScore);
			RoundCount = 0;
			// The rival label counts down: stage 4 shows "#6" and stage 9 shows "#1".
			BTCore.ManBNameText.text = "#" + (10 - TechMgr.Datastore.GameDb.OutterStageOrder) + "\n" + RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder).EnemyName;
			BTCore.ManBNameText.color = OGGameUtil.HexToColor("161616FF");
			BgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
			Singleton<GameMgr>.Instance.Settings.SetBgColor(OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]), 0.7f);
			BTCore.ManBFirstLookImage.sprite = Bridge.BridgeEnemySprites[RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder).SpriteIndex];
			BTCore.ManBFirstLookImage.enabled = true;
			// ManBGroup and TopGroup are placed off screen at x = 1500 and slide back to x = 0
			// below with an easeOutBack.
			BTCore.ManBGroup.transform.localPosition = new Vector3(1500f, 161, 0);
			BTCore.ManBImage.enabled = false;
			TopGroup.transform.localPosition = new Vector3(1500f, 0, 0);
			yield return new WaitForSeconds(1.5f);

			if(isGamePause)
				yield return WaitForEndOfFrameDelay;

			Bridge.BridgeHide();


			LeanTween.alpha(PlayerScorePadImage.rectTransform, 1f, 0.2f);
			LeanTween.alpha(EnemyScorePadImage.rectTransform, 1f, 0.2f);
			LeanTween.alpha(BTCore.TableImage.rectTransform, 1f, 0.2f);
			LeanTween.textAlpha(PlayerScoreText.rectTransform, 1f, 0.2f);
			LeanTween.textAlpha(EnemyScoreText.rectTransform, 1f, 0.2f);
			LeanTween.textAlpha(DotText.rectTransform, 1f, 0.2f);
			yield return new WaitForSeconds(0.5f);

			if(isGamePause)
				yield return WaitForEndOfFrameDelay;

            LeanTween.moveLocalX(TopGroup, 0, 0.7f).setEase(LeanTweenType.easeOutBack);
            LeanTween.moveLocalX(BTCore.ManBGroup.gameObject, 0, 0.7f).setEase(LeanTweenType.easeOutBack);
            LeanTween.moveLocalX(BTCore.ManBImage.gameObject, 543.9f, 0.7f).setEase(LeanTweenType.easeOutBack);

			// The first time stage 5 is reached, the five-point rule popup slides in and this
			// coroutine stops. RuleAlertOKBtnClick restarts play from there.
			if(TechMgr.Datastore.GameDb.OutterStageOrder == 5){
				yield return new WaitForSeconds(0.7f);

				if(isGamePause)
					yield return WaitForEndOfFrameDelay;

				ruleGameObjTmp = Instantiate(RuleGroup, m_canvas.transform);
				ruleGameObjTmp.transform.SetSiblingIndex(10);
				ruleGameObjTmp.transform.localPosition = new Vector3(-1500f, 0, 0);

				RivalModeRule alert = ruleGameObjTmp.GetComponent<RivalModeRule>();
				alert.OKBtnClickDelegate += RuleAlertOKBtnClick;


				alert.RuleText.text = "Now on,\nWin 5 ball to win the game.";
				alert.PlayerScoreText.text = "5";

				LeanTween.moveLocalX(ruleGameObjTmp, 0, 0.5f).setEase(LeanTweenType.easeOutBack);
				LeanTween.scale(alert.playerScorePad, Vector3.one * 1.2f, 0.3f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(300);
				LeanTween.scale(alert.OKBtnImage.gameObject, Vector3.one * 1.05f, 0.8f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(300);

				StopCoroutine("WinAnim");
				yield return new WaitForEndOfFrame();
			}

			Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.5f);
			
			yield return new WaitForSeconds(0.9f);

			if(isGamePause)
				yield return WaitForEndOfFrameDelay;

			// StartRun(true) is used at each match start. StartRun(false) is used only between
			// balls of a match and after a lost ball in OnTouchPanelClick.
			BTCore.StartRun(true);
			yield return new WaitForSeconds(1.6f);
			
			if(isGamePause)
				yield return WaitForEndOfFrameDelay;

			TouchBlockEnable(false);
			ShowHitBtn(1);
			// The rival's first-look image hops 30 up and back once, then gives way to the playing
			// ManB sprite.
			LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y + 30, 0.05f).
									setLoopPingPong(1)
									.setOnComplete(
										()=>{
											BTCore.ManBFirstLookImage.enabled = false;
											BTCore.ManBImage.enabled = true;
										}
									);
		}else{
			yield return new WaitForSeconds(0.25f);

			if(isGamePause)
				yield return WaitForEndOfFrameDelay;

			// Loads the level for the new score, for example index 11 at stage 2 after the first
			// ball won.
			RivalModeModel.LoadLevelProb(TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore);

			// The player's level type is decided once, after the first ball won on stage 0, from
			// how many retries it took.
			if(TechMgr.Datastore.GameDb.OutterStageOrder == 0 && PlayerScore == 1){
				SetUserLevel();
			}
		
			RoundCount = 0;
			Reset_WinBall();
			yield return new WaitForSeconds(0.35f);

			if(isGamePause)
				yield return WaitForEndOfFrameDelay;
		
			BTCore.StartRun(false);
			yield return new WaitForSeconds(0.25f);
			
			if(isGamePause)
				yield return WaitForEndOfFrameDelay;

			TouchBlockEnable(false);
			ShowHitBtn(1);
		}
	}

	/// <summary>
	/// Revive effect. A finger image flicks the enemy score pad, a copy of the old score floats up
	/// and fades, and the real enemy score drops by one. The ball then restarts from a remade round
	/// sequence. The revive count for this stage is recorded first.
	/// </summary>
	IEnumerator ReviveAnim()
	{	
		ReviveFingerImage.gameObject.SetActive(true);
		TechMgr.Datastore.GameDb.ReviveCount[TechMgr.Datastore.GameDb.OutterStageOrder]++;
		LeanTween.moveLocalX(ReviveFingerImage.gameObject, 500f, 0.7f).setEase(LeanTweenType.easeOutSine);

		yield return new WaitForSeconds(0.75f);

		LeanTween.moveLocalY(ReviveFingerImage.gameObject, 920f,  0.07f).setLoopPingPong(1);
		// The pad dips 80 and returns in a single ping-pong, timed with the finger's tap.
		LeanTween.moveLocalY(EnemyScorePadImage.gameObject, EnemyScorePadImage.rectTransform.localPosition.y - 80, 0.07f).setLoopPingPong(1);

		yield return new WaitForSeconds(0.07f);

		ReviveScorePadImage.gameObject.SetActive(true);
		ReviveScoreText.gameObject.SetActive(true);

		ReviveScorePadImage.color = OGGameUtil.HexToColor("161616FF");
		ReviveScoreText.color = OGGameUtil.HexToColor("161616FF");
		// The copy shows the pre-revive score, so the decrement below appears as the old number
		// floating away.
		ReviveScoreText.text = EnemyScore + string.Empty;

		yield return new WaitForEndOfFrame();

		LeanTween.moveLocalY(ReviveScorePadImage.gameObject, 688.8f, 0.3f).setEase(LeanTweenType.easeOutSine);
		LeanTween.alpha(ReviveScorePadImage.rectTransform, 0f, 0.3f);
		LeanTween.textAlpha(ReviveScoreText.rectTransform, 0f, 0.3f);

		EnemyScore--;
		EnemyScoreText.text = EnemyScore + string.Empty;

		yield return new WaitForSeconds(0.3f);
		LeanTween.moveLocalX(ReviveFingerImage.gameObject, 1500, 0.5f).setEase(LeanTweenType.easeOutSine);
		yield return new WaitForSeconds(0.5f);
		RoundCount = 0;
		// A new round sequence and zero RoundCount give the revived ball a fresh set of shots, as
		// OnTouchPanelClick does for a normal lost ball.
		RivalModeModel.RemakeLevelGroupSequence();
		BTCore.StopRun();
		BTCore.StartRun(true);
		// The touch panel stops catching taps, because isLose is still set from LoseAnim and a tap
		// would otherwise reset the board.
		TouchPanel.raycastTarget = false;
		yield return new WaitForSeconds(1.75f);
		TouchBlockEnable(false);
		ShowHitBtn(1);

		// The floating pad is returned to y = 833 and hidden, ready for the next revive.
		ReviveScorePadImage.rectTransform.localPosition = new Vector3(ReviveScorePadImage.rectTransform.localPosition.x, 833f,0);
		ReviveScorePadImage.gameObject.SetActive(false);
		ReviveScoreText.gameObject.SetActive(false);
		ReviveFingerImage.gameObject.SetActive(false);

	}

	/// <summary>
	/// Same tail as WinAnim after the share step, but it closes the share view first, posts
	/// analytics and has no pause checks. Like WinAnim, it stops itself at stage 9 and at the
	/// stage-5 rule popup.
	/// </summary>
	IEnumerator ShareSceneCloseAnim()
	{
		ShareGIF.gameObject.SetActive(false);
		Bridge.gameObject.SetActive(true);
		
		LeanTween.alpha(BTCore.ManAImage.rectTransform, 0f, 0.3f);
		LeanTween.alpha(BTCore.ManBImage.rectTransform, 0f, 0.3f);
		LeanTween.alpha(PlayerScorePadImage.rectTransform, 0f, 0.3f);
		LeanTween.alpha(EnemyScorePadImage.rectTransform, 0f, 0.3f);
		LeanTween.alpha(BTCore.TableImage.rectTransform, 0f, 0.3f);
		LeanTween.alpha(BTCore.ManAImage.rectTransform, 0f, 0.3f);
		LeanTween.alpha(BTCore.ManBImage.rectTransform, 0f, 0.3f);
		LeanTween.alpha(BTCore.ManAWinLoseImage.rectTransform, 0f, 0.3f);
		LeanTween.alpha(BTCore.ManBWinLoseImage.rectTransform, 0f, 0.3f);
		LeanTween.alpha(EnemyScorePadImage.rectTransform, 0f, 0.25f);
		LeanTween.alpha(PlayerScorePadImage.rectTransform, 0f, 0.25f);
		LeanTween.textAlpha(EnemyScoreText.rectTransform, 0f, 0.25f);
		LeanTween.textAlpha(PlayerScoreText.rectTransform, 0f, 0.25f);
		LeanTween.textAlpha(DotText.rectTransform, 0f, 0.25f);
		
		yield return new WaitForSeconds(0.5f);
		
		BTCore.ManBImage.rectTransform.localPosition = new Vector3(2500f, BTCore.ManBImage.rectTransform.localPosition.y,0);
		
		Bridge.BridgeShowUp(0.2f, OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]),
		                    RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder),
		                    RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder - 1),
		                    RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder + 1));
		yield return new WaitForSeconds(0.5f);
		BTCore.BallTrailImageTmp.enabled = false;
		Bridge.ChangeMiddleEnemyToLoseSprite();
		yield return new WaitForSeconds(1.5f);
		
		if(TechMgr.Datastore.GameDb.OutterStageOrder == 9){
			TechMgr.Datastore.GameDb.isAllLevelComplete = true;
			Ending.gameObject.SetActive(true);
			Ending.Show();
			yield return new WaitForSeconds(2f);
			
			Bridge.BridgeHide();
			StopCoroutine("ShareSceneCloseAnim");
				yield return new WaitForEndOfFrame();
		}else{
			Bridge.ChangeToNextChallenger(TechMgr.Datastore.GameDb.OutterStageOrder, RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder+1));
		}
		
		Reset_WinGame();
		if(TechMgr.Datastore.GameDb.OutterStageOrder < 9){
			TechMgr.Datastore.GameDb.OutterStageOrder++;
		}
		
		RivalModeModel.LoadLevelProb(TechMgr.Datastore.GameDb.OutterStageOrder*5+PlayerScore);
		RoundCount = 0;
		BTCore.ManBNameText.text = "#" + (10 - TechMgr.Datastore.GameDb.OutterStageOrder) + "\n" + RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder).EnemyName;
		BTCore.ManBNameText.color = OGGameUtil.HexToColor("161616FF");
		BgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
		BTCore.ManBFirstLookImage.sprite = Bridge.BridgeEnemySprites[RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder).SpriteIndex];
		BTCore.ManBFirstLookImage.enabled = true;
		BTCore.ManBGroup.transform.localPosition = new Vector3(1500f, 161, 0);
		BTCore.ManBImage.enabled = false;
		TopGroup.transform.localPosition = new Vector3(1500f, 0, 0);
		TechMgr.Analytics.PostDataToServer();
		yield return new WaitForSeconds(1.5f);
		
		Bridge.BridgeHide();
		
		
		LeanTween.alpha(PlayerScorePadImage.rectTransform, 1f, 0.2f);
		LeanTween.alpha(EnemyScorePadImage.rectTransform, 1f, 0.2f);
		LeanTween.alpha(BTCore.TableImage.rectTransform, 1f, 0.2f);
		LeanTween.textAlpha(PlayerScoreText.rectTransform, 1f, 0.2f);
		LeanTween.textAlpha(EnemyScoreText.rectTransform, 1f, 0.2f);
		LeanTween.textAlpha(DotText.rectTransform, 1f, 0.2f);
		yield return new WaitForSeconds(0.5f);
		
		LeanTween.moveLocalX(TopGroup, 0, 0.7f).setEase(LeanTweenType.easeOutBack);
		LeanTween.moveLocalX(BTCore.ManBGroup.gameObject, 0, 0.7f).setEase(LeanTweenType.easeOutBack);
		LeanTween.moveLocalX(BTCore.ManBImage.gameObject, 543.9f, 0.7f).setEase(LeanTweenType.easeOutBack);
		
		if(TechMgr.Datastore.GameDb.OutterStageOrder == 5){
			yield return new WaitForSeconds(0.8f);

			ruleGameObjTmp = Instantiate(RuleGroup, m_canvas.transform);
			ruleGameObjTmp.transform.SetSiblingIndex(10);
			ruleGameObjTmp.transform.localPosition = new Vector3(-1500f, 0, 0);

			RivalModeRule alert = ruleGameObjTmp.GetComponent<RivalModeRule>();
			alert.OKBtnClickDelegate += RuleAlertOKBtnClick;

			alert.RuleText.text = "Now on,\nWin 5 ball to win the game.";
			alert.PlayerScoreText.text = "5";

			LeanTween.moveLocalX(ruleGameObjTmp, 0, 0.5f).setEase(LeanTweenType.easeOutBack);
			LeanTween.scale(alert.playerScorePad, Vector3.one * 1.2f, 0.3f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(300);
			LeanTween.scale(alert.OKBtnImage.gameObject, Vector3.one * 1.05f, 0.8f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(300);

			StopCoroutine("ShareSceneCloseAnim");
			yield return new WaitForEndOfFrame();
		}
		
		yield return new WaitForSeconds(0.9f);	
		BTCore.StartRun(true);
		Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.1f);
		yield return new WaitForSeconds(1.6f);
		
		TouchBlockEnable(false);
		ShowHitBtn(1);
		LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y + 30, 0.05f).
								setLoopPingPong(1)
								.setOnComplete(
									()=>{
										BTCore.ManBFirstLookImage.enabled = false;
										BTCore.ManBImage.enabled = true;
									}
								);

	}

	/// <summary>
	/// Toggles both the GameObject and the Image. The block panel is shown while result animations
	/// run, and both must be off for touches to reach the controls again.
	/// </summary>
	public void TouchBlockEnable(bool block)
	{
		TouchBlockPanel.gameObject.SetActive(block);
		TouchBlockPanel.enabled = block;
	}

	/// <summary>
	/// Turns GameDb.UserBiasPercentage into the three frame intervals. Each interval is lerped
	/// between its lower and upper bound by the bias and then scaled by a level-type factor that
	/// shrinks as stages and scores rise.
	/// </summary>
	public void SetUserSpeedByBiasPercentage()
	{
		if(TechMgr.Datastore.GameDb.OutterStageOrder < 2){
			EnemySide_FrameIntervalUpperBound = 0.067f;
			EnemySide_FrameIntervalLowerBound = 0.024f;
			Middle_FrameIntervalUpperBound = 0.04f;
			Middle_FrameIntervalLowerBound = 0.017f;
			PlayerSide_FrameIntervalUpperBound = 0.067f;
			PlayerSide_FrameIntervalLowerBound = 0.022f;
		}else if(TechMgr.Datastore.GameDb.OutterStageOrder >= 2 && TechMgr.Datastore.GameDb.OutterStageOrder < 5){
			EnemySide_FrameIntervalUpperBound = 0.067f;
			EnemySide_FrameIntervalLowerBound = 0.024f;
			Middle_FrameIntervalUpperBound = 0.04f;
			Middle_FrameIntervalLowerBound = 0.017f;
			PlayerSide_FrameIntervalUpperBound = 0.067f;
			PlayerSide_FrameIntervalLowerBound = 0.022f;
		}else if(TechMgr.Datastore.GameDb.OutterStageOrder >= 5 && TechMgr.Datastore.GameDb.OutterStageOrder < 7 ){
			EnemySide_FrameIntervalUpperBound = 0.067f;
			EnemySide_FrameIntervalLowerBound = 0.024f;
			Middle_FrameIntervalUpperBound = 0.04f;
			Middle_FrameIntervalLowerBound = 0.017f;
			PlayerSide_FrameIntervalUpperBound = 0.067f;
			PlayerSide_FrameIntervalLowerBound = 0.022f;
		}else if(TechMgr.Datastore.GameDb.OutterStageOrder >= 7 && TechMgr.Datastore.GameDb.OutterStageOrder < 8){
			EnemySide_FrameIntervalUpperBound = 0.067f;
			EnemySide_FrameIntervalLowerBound = 0.024f;
			Middle_FrameIntervalUpperBound = 0.04f;
			Middle_FrameIntervalLowerBound = 0.017f;
			PlayerSide_FrameIntervalUpperBound = 0.067f;
			PlayerSide_FrameIntervalLowerBound = 0.022f;
		}else if(TechMgr.Datastore.GameDb.OutterStageOrder >= 8){
			EnemySide_FrameIntervalUpperBound = 0.067f;
			EnemySide_FrameIntervalLowerBound = 0.024f;
			Middle_FrameIntervalUpperBound = 0.04f;
			Middle_FrameIntervalLowerBound = 0.017f;
			PlayerSide_FrameIntervalUpperBound = 0.067f;
			PlayerSide_FrameIntervalLowerBound = 0.022f;
		}

		// Linear interpolation by the bias. With a bias of 0.3: enemy 0.024+0.043×0.3≈0.0369,
		// middle 0.017+0.023×0.3≈0.0239, player 0.022+0.045×0.3≈0.0355.
		EnemySideFrameInterval = EnemySide_FrameIntervalLowerBound + (EnemySide_FrameIntervalUpperBound - EnemySide_FrameIntervalLowerBound) * TechMgr.Datastore.GameDb.UserBiasPercentage;
		MiddleFrameInterval = Middle_FrameIntervalLowerBound + (Middle_FrameIntervalUpperBound - Middle_FrameIntervalLowerBound) * TechMgr.Datastore.GameDb.UserBiasPercentage;
		PlayerSideFrameInterval =  PlayerSide_FrameIntervalLowerBound + (PlayerSide_FrameIntervalUpperBound - PlayerSide_FrameIntervalLowerBound) * TechMgr.Datastore.GameDb.UserBiasPercentage;

		// Stages 0–2 lerp over 15 steps from step stage*5+score, stages 3–4 over 30 steps starting
		// 15 lower, and stages 5–6 over 40 steps starting 25 lower. Stages 7–9 use fixed factors.
		// A level type of 0 matches no case, so the intervals stay unscaled.
		switch(TechMgr.Datastore.GameDb.UserLevelType){
			case 1:
				if(TechMgr.Datastore.GameDb.OutterStageOrder < 3){
					// Example: type 1, stage 1, score 2 gives step 7 and t = 7/15 ≈ 0.467. The
					// middle factor is then 1 − 0.12×0.467 ≈ 0.944, and the player and enemy
					// factors are 1.6 − 0.4×0.467 ≈ 1.413.
					MiddleFrameInterval = MiddleFrameInterval * BiasFormula(1f, 0.88f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15f);
					PlayerSideFrameInterval = PlayerSideFrameInterval *  BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15f);
					EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15f);
				}else if(TechMgr.Datastore.GameDb.OutterStageOrder >= 3 && TechMgr.Datastore.GameDb.OutterStageOrder < 5){
					MiddleFrameInterval = MiddleFrameInterval * BiasFormula(0.88f, 0.80f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15 , 30f);
					PlayerSideFrameInterval = PlayerSideFrameInterval *  BiasFormula(1.2f, 0.9f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30f);
					EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(1.2f, 0.9f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30f);
				}else if(TechMgr.Datastore.GameDb.OutterStageOrder >= 5 && TechMgr.Datastore.GameDb.OutterStageOrder < 7 ){
					MiddleFrameInterval = MiddleFrameInterval * BiasFormula(0.80f, 0.71f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 25 , 40f);
					PlayerSideFrameInterval = PlayerSideFrameInterval *  BiasFormula(0.9f, 0.71f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 25, 40f);
					EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(0.9f, 0.71f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 25, 40f);
				}else if(TechMgr.Datastore.GameDb.OutterStageOrder == 7){
					MiddleFrameInterval = MiddleFrameInterval * 0.68f;
					PlayerSideFrameInterval = PlayerSideFrameInterval *  0.7f;
					EnemySideFrameInterval = EnemySideFrameInterval * 0.72f;
				}else if(TechMgr.Datastore.GameDb.OutterStageOrder == 8){
					MiddleFrameInterval = MiddleFrameInterval * 0.63f;
					PlayerSideFrameInterval = PlayerSideFrameInterval *  0.65f;
					EnemySideFrameInterval = EnemySideFrameInterval * 0.72f;
				}else if(TechMgr.Datastore.GameDb.OutterStageOrder == 9){
					MiddleFrameInterval = MiddleFrameInterval * 0.61f;
					PlayerSideFrameInterval = PlayerSideFrameInterval *  0.638f;
					EnemySideFrameInterval = EnemySideFrameInterval * 0.72f;
				}
				break;
			case 2:
				if(TechMgr.Datastore.GameDb.OutterStageOrder < 3){
					MiddleFrameInterval = MiddleFrameInterval * BiasFormula(1f, 0.92f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15f);
					PlayerSideFrameInterval = PlayerSideFrameInterval *  BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15f);
					EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15f);
				}else if(TechMgr.Datastore.GameDb.OutterStageOrder >= 3 && TechMgr.Datastore.GameDb.OutterStageOrder < 5){
					MiddleFrameInterval = MiddleFrameInterval * BiasFormula(0.92f, 0.88f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15 , 30f);
					PlayerSideFrameInterval = PlayerSideFrameInterval *  BiasFormula(1.2f, 0.95f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30f);
					EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(1.2f, 0.95f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30f);
				}else if(TechMgr.Datastore.GameDb.OutterStageOrder >= 5 && TechMgr.Datastore.GameDb.OutterStageOrder < 7 ){
					MiddleFrameInterval = MiddleFrameInterval * BiasFormula(0.88f, 0.74f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 25 , 40f);
					PlayerSideFrameInterval = PlayerSideFrameInterval *  BiasFormula(0.95f, 0.74f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 25, 40f);
					EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(0.95f, 0.74f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 25, 40f);
				}else if(TechMgr.Datastore.GameDb.OutterStageOrder == 7){
					MiddleFrameInterval = MiddleFrameInterval * 0.68f;
					PlayerSideFrameInterval = PlayerSideFrameInterval *  0.68f;
					EnemySideFrameInterval = EnemySideFrameInterval * 0.72f;
				}else if(TechMgr.Datastore.GameDb.OutterStageOrder == 8){
					MiddleFrameInterval = MiddleFrameInterval * 0.6f;
					PlayerSideFrameInterval = PlayerSideFrameInterval *  0.6f;
					EnemySideFrameInterval = EnemySideFrameInterval * 0.72f;
				}else if(TechMgr.Datastore.GameDb.OutterStageOrder == 9){
					MiddleFrameInterval = MiddleFrameInterval * 0.6f;
					PlayerSideFrameInterval = PlayerSideFrameInterval *  0.6f;
					EnemySideFrameInterval = EnemySideFrameInterval * 0.72f;
				}
				break;
			case 3:
				if(TechMgr.Datastore.GameDb.OutterStageOrder < 3){
					MiddleFrameInterval = MiddleFrameInterval * BiasFormula(1f, 0.92f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15f);
					PlayerSideFrameInterval = PlayerSideFrameInterval *  BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15f);
					EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15f);
				}else if(TechMgr.Datastore.GameDb.OutterStageOrder >= 3 && TechMgr.Datastore.GameDb.OutterStageOrder < 5){
					MiddleFrameInterval = MiddleFrameInterval * BiasFormula(0.92f, 0.88f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15 , 30f);
					PlayerSideFrameInterval = PlayerSideFrameInterval *  BiasFormula(1.2f, 0.95f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30f);
					EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(1.2f, 0.95f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30f);
				}else if(TechMgr.Datastore.GameDb.OutterStageOrder >= 5 && TechMgr.Datastore.GameDb.OutterStageOrder < 7 ){
					MiddleFrameInterval = MiddleFrameInterval * BiasFormula(0.88f, 0.76f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 25 , 40f);
					PlayerSideFrameInterval = PlayerSideFrameInterval *  BiasFormula(0.95f, 0.76f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 25, 40f);
					EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(0.95f, 0.76f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 25, 40f);
				}else if(TechMgr.Datastore.GameDb.OutterStageOrder == 7){
					MiddleFrameInterval = MiddleFrameInterval * 0.76f;
					PlayerSideFrameInterval = PlayerSideFrameInterval *  0.76f;
					EnemySideFrameInterval = EnemySideFrameInterval * 0.76f;
				}else if(TechMgr.Datastore.GameDb.OutterStageOrder == 8){
					MiddleFrameInterval = MiddleFrameInterval * 0.66f;
					PlayerSideFrameInterval = PlayerSideFrameInterval *  0.66f;
					EnemySideFrameInterval = EnemySideFrameInterval * 0.74f;
				}else if(TechMgr.Datastore.GameDb.OutterStageOrder == 9){
					MiddleFrameInterval = MiddleFrameInterval * 0.63f;
					PlayerSideFrameInterval = PlayerSideFrameInterval *  0.63f;
					EnemySideFrameInterval = EnemySideFrameInterval * 0.72f;
				}
				break;
			case 4:
				if(TechMgr.Datastore.GameDb.OutterStageOrder < 3){
					MiddleFrameInterval = MiddleFrameInterval * BiasFormula(1f, 0.92f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15f);
					PlayerSideFrameInterval = PlayerSideFrameInterval *  BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15f);
					EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15f);
				}else if(TechMgr.Datastore.GameDb.OutterStageOrder >= 3 && TechMgr.Datastore.GameDb.OutterStageOrder < 5){
					MiddleFrameInterval = MiddleFrameInterval * BiasFormula(0.92f, 0.88f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15 , 30f);
					PlayerSideFrameInterval = PlayerSideFrameInterval *  BiasFormula(1.2f, 0.95f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30f);
					EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(1.2f, 0.95f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30f);
				}else if(TechMgr.Datastore.GameDb.OutterStageOrder >= 5 && TechMgr.Datastore.GameDb.OutterStageOrder < 7 ){
					MiddleFrameInterval = MiddleFrameInterval * BiasFormula(0.88f, 0.76f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 25 , 40f);
					PlayerSideFrameInterval = PlayerSideFrameInterval *  BiasFormula(0.95f, 0.76f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 25, 40f);
					EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(0.95f, 0.76f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 25, 40f);
				}else if(TechMgr.Datastore.GameDb.OutterStageOrder == 7){
					MiddleFrameInterval = MiddleFrameInterval * 0.76f;
					PlayerSideFrameInterval = PlayerSideFrameInterval *  0.76f;
					EnemySideFrameInterval = EnemySideFrameInterval * 0.76f;
				}else if(TechMgr.Datastore.GameDb.OutterStageOrder == 8){
					MiddleFrameInterval = MiddleFrameInterval * 0.68f;
					PlayerSideFrameInterval = PlayerSideFrameInterval *  0.68f;
					EnemySideFrameInterval = EnemySideFrameInterval * 0.74f;
				}else if(TechMgr.Datastore.GameDb.OutterStageOrder == 9){
					MiddleFrameInterval = MiddleFrameInterval * 0.63f;
					PlayerSideFrameInterval = PlayerSideFrameInterval *  0.63f;
					EnemySideFrameInterval = EnemySideFrameInterval * 0.74f;
				}
				break;
		}
	}

	/// <summary>
	/// Sorts the player into level types 1–4 from tutorial retries plus retries at stage 0 with no
	/// points: ≤1 gives type 1 at bias 0.30, 2 gives type 2 at 0.45, 3 gives type 3 at 0.45, more
	/// gives type 4 at 0.7. The result is saved at once.
	/// </summary>
	public void SetUserLevel()
	{
		int totalFromStart = TechMgr.Datastore.GameDb.Tutorial_RetryCount + TechMgr.Datastore.GameDb.StageRetryCount[0];
		if(totalFromStart <= 1){
			TechMgr.Datastore.GameDb.UserLevelType = 1;
			TechMgr.Datastore.GameDb.UserBiasPercentage = 0.30f;  
		}else if(totalFromStart > 1 && totalFromStart <= 2){
			TechMgr.Datastore.GameDb.UserLevelType = 2;
			TechMgr.Datastore.GameDb.UserBiasPercentage = 0.45f;  
		}else if(totalFromStart > 2 && totalFromStart <= 3){
			TechMgr.Datastore.GameDb.UserLevelType = 3;
			TechMgr.Datastore.GameDb.UserBiasPercentage = 0.45f; 
		}else if(totalFromStart > 3){
			TechMgr.Datastore.GameDb.UserLevelType = 4;
			TechMgr.Datastore.GameDb.UserBiasPercentage = 0.7f; 
		}
		TechMgr.Datastore.SaveGameDbToDisk();
	}

	/// <summary>
	/// Sets the bias for the coming shot from a per-type base in GameDb, lowered by CurStageOrder,
	/// then applies a floor. Type 1 loses 0.005 per ball won, types 2 and 3 lose 0.0075, and type 4
	/// loses 0.00675. For example, type 2 with CurStageOrder 12 sits 0.09 below its base.
	/// </summary>
	public void ChangeUserBiasPercentage()
	{
		// A player still at type 0 after stage 2 is placed in type 2 so a bias formula applies.
		// Before that, type 0 keeps its stored bias and only the floor below acts.
		if(TechMgr.Datastore.GameDb.OutterStageOrder > 2 && TechMgr.Datastore.GameDb.UserLevelType == 0){
			TechMgr.Datastore.GameDb.UserLevelType = 2;
		}

		if(TechMgr.Datastore.GameDb.UserLevelType == 1){
			TechMgr.Datastore.GameDb.UserBiasPercentage = (TechMgr.Datastore.GameDb.Fast_BiasPercentage - CurStageOrder/5f * 0.025f);
		}else if(TechMgr.Datastore.GameDb.UserLevelType == 2){
			TechMgr.Datastore.GameDb.UserBiasPercentage = (TechMgr.Datastore.GameDb.Middle_BiasPercentage - CurStageOrder/4f * 0.03f);
		}else if(TechMgr.Datastore.GameDb.UserLevelType == 3){
			TechMgr.Datastore.GameDb.UserBiasPercentage = (TechMgr.Datastore.GameDb.MiddleHigh_BiasPercentage - CurStageOrder/4f * 0.03f);
		}else if(TechMgr.Datastore.GameDb.UserLevelType == 4){
			TechMgr.Datastore.GameDb.UserBiasPercentage = (TechMgr.Datastore.GameDb.Slow_BiasPercentage - CurStageOrder/4f * 0.027f);
		}

		// Floors: 0.095 for type 4; otherwise 0.09 up to stage 9, 0.091 for stages 10–15, and 0.09
		// beyond.
		if(TechMgr.Datastore.GameDb.UserLevelType == 4){
			if(TechMgr.Datastore.GameDb.UserBiasPercentage < 0.095f)
				TechMgr.Datastore.GameDb.UserBiasPercentage = 0.095f;
		}else if(TechMgr.Datastore.GameDb.OutterStageOrder <= 9){
			if(TechMgr.Datastore.GameDb.UserBiasPercentage < 0.090f)
				TechMgr.Datastore.GameDb.UserBiasPercentage = 0.09f;
		}else if(TechMgr.Datastore.GameDb.OutterStageOrder > 9 && TechMgr.Datastore.GameDb.OutterStageOrder < 16){
			if(TechMgr.Datastore.GameDb.UserBiasPercentage < 0.091f)
				TechMgr.Datastore.GameDb.UserBiasPercentage = 0.091f;
		}else{
			if(TechMgr.Datastore.GameDb.UserBiasPercentage < 0.09f)
				TechMgr.Datastore.GameDb.UserBiasPercentage = 0.09f;
		}
	}

	/// <summary>
	/// Mathf.Lerp clamps the fraction to 0..1, so steps outside 0..totalstep return the end values.
	/// For example, BiasFormula(1, 0.88, 7, 15) ≈ 0.944.
	/// </summary>
	public float BiasFormula(float startValue, float endvalue, float curstep, float totalstep)
	{
		return Mathf.Lerp(startValue, endvalue, curstep / totalstep);
	}

	/// <summary>
	/// Tap handler for the touch panel, which LoseAnim enables after a ball lost mid-match. It
	/// stops LoseAnim so its pending miss-text steps do not run, restores the normal board as
	/// Revive_VideoReward does, and serves a fresh ball without touching the scores.
	/// </summary>
	public void OnTouchPanelClick()
	{
		if(isLose){
			StopCoroutine("LoseAnim");
			LeanTween.cancel(BTCore.MissHitInfoText.gameObject);
			BTCore.BallTrailImageTmp.enabled = false;
			BTCore.SequenceState = Core.SequenceStates.From;
			BTCore.ManAImage.enabled = true;
			BTCore.ManBImage.enabled = true;
			BTCore.ManAWinLoseImage.enabled = false;
			BTCore.ManBWinLoseImage.enabled = false;
			BTCore.ManASwingSequenceTmp = BTCore.NormalSwingSequence;
			BTCore.TableImage.sprite = BTCore.NormalTableSprite;
			BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
			BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];
			BTCore.ManAImage.rectTransform.transform.localPosition = new Vector3(-387.6f, -240, 0);
			BTCore.ManBImage.rectTransform.transform.localPosition = new Vector3(543.93f, 489.1f, 0);
			BTCore.BallTrailImageTmp.color = Color.black;
			BTCore.ManACurPos = "A1";
			BTCore.ManBCurPos = "B1";
			BTCore.ManAHitPos = "A1";

			BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");
			BgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
			Singleton<GameMgr>.Instance.Settings.SetBgColor(OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]), 0.7f);
			EnemyScorePadImage.color = OGGameUtil.HexToColor("161616FF");
			PlayerScorePadImage.color = OGGameUtil.HexToColor("161616FF");
			EnemyScoreText.color = OGGameUtil.HexToColor("161616FF");
			PlayerScoreText.color = OGGameUtil.HexToColor("161616FF");
			DotText.color = OGGameUtil.HexToColor("161616FF");
			WinLoseBallText.color = OGGameUtil.HexToColor("16161600");

			RoundCount = 0;
			// The round sequence is rebuilt and the run restarted so the new ball starts from
			// round 0.
			RivalModeModel.RemakeLevelGroupSequence();
			BTCore.StopRun();
			BTCore.StartRun(false);

			LeanTween.delayedCall(0.25f, ()=>{
				ShowHitBtn(1);
			});

			// The panel stops catching taps until the next lost ball enables it again.
			TouchPanel.raycastTarget = false;
		}
	}

	/// <summary>
	/// Retry after a lost match, from the bridge. Scores and the board are reset and the bridge
	/// scrolls back to the current rival. It hides after ScrollCenterDiff × 0.2 s, and play
	/// restarts 0.5 s after that with swipe panels re-enabled and controls unlocked 1.75 s later.
	/// </summary>
	public void OnRetryBtnCLick()
	{
		if(isLose){
			isLose = false;
			Reset_Retry();
			BTCore.StopRun();
			Bridge.MoveToCurRival();
			LeanTween.delayedCall(Bridge.ScrollCenterDiff * 0.2f, ()=>{
				Bridge.BridgeHide();
				LeanTween.delayedCall(0.5f, ()=>{
					Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.2f);
					BTCore.StartRun(true);
					TouchPanel.raycastTarget = false;
					GoLeftPanel.enabled = true;
					GoRightPanel.enabled = true;
					LeanTween.delayedCall(1.75f, ()=>{
						ShowHitBtn(1);
						TouchBlockEnable(false);
						LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y + 30, 0.05f).
						setLoopPingPong(1)
							.setOnComplete(
							()=>{
								BTCore.ManBFirstLookImage.enabled = false;
								BTCore.ManBImage.enabled = true;
							}
						);
					});
				});
			});
		}
	}

	public void OnResumeBtnClick()
	{
		// The resume button's raycast is switched off before Settings handles the resume.
		Bridge.ResumeBtnImage.raycastTarget = false;
		Singleton<GameMgr>.Instance.Settings.OnSettingBtnDown();
	}

	public void OnGoHomeBtnClick()
	{
		Singleton<GameMgr>.Instance.Settings.OnHomeBtnDown();
	}

	/// <summary>
	/// Moves ManA to A1 and swings. From A1 it swings at once; from A2 or A3 it slides to x =
	/// −387.6 over 0.05 s and swings when the slide ends. IsInSwingColddown is set here, and
	/// further calls do nothing until it is cleared.
	/// </summary>
	public void GoLeft()
	{
		if(!BTCore.IsInSwingColddown){
			BTCore.IsInSwingColddown = true;
			// During a lost ball the swing uses the black sprites, matching LoseAnim's board.
			if(BTCore.SequenceState == Core.SequenceStates.Lose){
				BTCore.ManASwingSequenceTmp = BTCore.BlackSwingSequence;
			}else{
				BTCore.ManASwingSequenceTmp = BTCore.NormalSwingSequence;
			}
			
			switch(BTCore.ManACurPos){
				case "A1":
				BTCore.ManACurPos = "A1";
				BTCore.ManASwing();
				break;
				case "A2":
				BTCore.ManACurPos = "A1";
				LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.60f, -240f, 0), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(()=>{
					BTCore.ManASwing();
				});
				break;
				case "A3":
				BTCore.ManACurPos = "A1";
				LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.60f, -240f, 0), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(()=>{
					BTCore.ManASwing();
				});
				break;
			}
		}
	}

	/// <summary>
	/// Moves ManA rightwards and swings. From A1 it goes to A3 if the ball is aimed there,
	/// otherwise A2, with the same slide to x = 0 because both spots share that x. From A2 it
	/// becomes A3 only when the ball targets A3. From A3 it becomes A2 only when the ball targets
	/// A2. Like GoLeft, it sets IsInSwingColddown and ignores calls while that is set.
	/// </summary>
	public void GoRight()
	{
		if(!BTCore.IsInSwingColddown){
			BTCore.IsInSwingColddown = true;
			switch(BTCore.ManACurPos){
				case "A1":
				if(BTCore.ManAHitPos == "A3"){
					BTCore.ManACurPos = "A3";
					LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(0, -240f, 0), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(()=>{
						BTCore.ManASwing();
					});
				}else{
					BTCore.ManACurPos = "A2";
					LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(0, -240f, 0), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(()=>{
						BTCore.ManASwing();
					});
				}
				break;
				case "A2":
				if(BTCore.ManAHitPos == "A3"){
					BTCore.ManACurPos = "A3";
					BTCore.ManASwing();
				}else{
					BTCore.ManACurPos = "A2";
					BTCore.ManASwing();
				}
				break;
				case "A3":
				if(BTCore.ManAHitPos == "A2"){
					BTCore.ManACurPos = "A2";
					BTCore.ManASwing();
				}else{
					BTCore.ManACurPos = "A3";
					BTCore.ManASwing();
				}
				break;
			}
		}
	}

	/// <summary>
	/// Prepares a new match after a won one: zero scores, normal sprites, start positions A1 and
	/// B1, visible score display, and a fresh revive allowance. Callers set the stage and level
	/// data after this.
	/// </summary>
	public void Reset_WinGame()
	{
		PlayerScore = 0;
		EnemyScore = 0;
		PlayerScoreText.text = PlayerScore + string.Empty;
		EnemyScoreText.text = EnemyScore + string.Empty;
		BTCore.ManAWinLoseImage.enabled = false;
		BTCore.ManBWinLoseImage.enabled =false;
		BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
		BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];
		BTCore.ManAImage.color = new Color(1,1,1,1);
		BTCore.ManBImage.color = new Color(1,1,1,1);
		BTCore.ManAImage.enabled = true;
		LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f, -240f, 0), 0.05f).setEase(LeanTweenType.easeOutBack);
		LeanTween.moveLocal(BTCore.ManBImage.gameObject, new Vector3(543.93f, 489.1f, 0), 0.05f).setEase(LeanTweenType.easeOutBack);
		BTCore.ManBImage.rectTransform.localPosition =  new Vector3(543.93f, 489.1f, 0);
		BTCore.ManACurPos = "A1";
		BTCore.ManBCurPos = "B1";
		BTCore.ManAHitPos = "A1";
		BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");
		WinLoseBallText.enabled = false;
		PlayerScorePadImage.rectTransform.localScale = Vector3.one;
		PlayerScorePadImage.enabled = true;
		EnemyScorePadImage.enabled = true;
		PlayerScoreText.enabled = true;
		EnemyScoreText.enabled = true;
		DotText.enabled = true;
		isThisMatchAlreadyRevive = false;
	}

	/// <summary>
	/// Clears the board between balls of the same match. Scores, round data and the revive flag
	/// stay as they are.
	/// </summary>
	public void Reset_WinBall()
	{
		BTCore.BallTrailImageTmp.enabled = false;
		BTCore.ManAWinLoseImage.enabled = false;
		BTCore.ManBWinLoseImage.enabled =false;

		BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
		BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];

		BTCore.ManAImage.enabled = true;
		BTCore.ManBImage.enabled = true;
		LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f, -240f, 0), 0.05f).setEase(LeanTweenType.easeOutBack);

		BTCore.ManBImage.rectTransform.localPosition =  new Vector3(543.93f, 489.1f, 0);
		BTCore.ManACurPos = "A1";
		BTCore.ManBCurPos = "B1";
		BTCore.ManAHitPos = "A1";
		BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");
		WinLoseBallText.enabled = false;
	}

	/// <summary>
	/// Full reset for retrying the current stage after a lost match. Besides the board and scores
	/// it restores the rival label and background and loads level index stage*5 + 1, for example 16
	/// at stage 3.
	/// </summary>
	public void Reset_Retry()
	{
		BTCore.SequenceState = Core.SequenceStates.From;
		BTCore.ManAImage.enabled = true;
		BTCore.ManAWinLoseImage.enabled = false;
		BTCore.ManBWinLoseImage.enabled = false;
		BTCore.ManASwingSequenceTmp = BTCore.NormalSwingSequence;
		BTCore.TableImage.sprite = BTCore.NormalTableSprite;
		BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
		BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];
		LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f, -240f, 0), 0.05f).setEase(LeanTweenType.easeOutBack);
		BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f, 489.1f, 0);
		BTCore.BallTrailImageTmp.color = Color.black;
		BTCore.ManACurPos = "A1";
		BTCore.ManBCurPos = "B1";
		BTCore.ManAHitPos = "A1";
		BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");
		BTCore.ManBNameText.text = "#" + (10 - TechMgr.Datastore.GameDb.OutterStageOrder) + "\n" + RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder).EnemyName;
		BTCore.ManBNameText.color = OGGameUtil.HexToColor("161616FF");

		PlayerScore = 0;
		EnemyScore = 0;
		PlayerScoreText.text = PlayerScore + string.Empty;
		EnemyScoreText.text = EnemyScore + string.Empty;
		RoundCount = 0;
		BgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
		Singleton<GameMgr>.Instance.Settings.SetBgColor(OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]), 0.7f);
		EnemyScorePadImage.color = OGGameUtil.HexToColor("161616FF");
		PlayerScorePadImage.color = OGGameUtil.HexToColor("161616FF");
		EnemyScoreText.color = OGGameUtil.HexToColor("161616FF");
		PlayerScoreText.color = OGGameUtil.HexToColor("161616FF");
		DotText.color = OGGameUtil.HexToColor("161616FF");
		WinLoseBallText.color = OGGameUtil.HexToColor("16161600");
		isThisMatchAlreadyRevive = false;
		RivalModeModel.LoadLevelProb(TechMgr.Datastore.GameDb.OutterStageOrder*5+PlayerScore + 1);
	}

	/// <summary>
	/// Entry into a match outside the tutorial. Touches are blocked and the board starts invisible:
	/// the table fades in at 0.7 s, and ManA, the rival's first look and the name label at 0.8 s.
	/// Then either the rule popup slides in or play starts.
	/// </summary>
	public void Reset_EnterGame()
	{
		TouchBlockEnable(true);
		BgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
		Singleton<GameMgr>.Instance.Settings.SetBgColor(OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]), 0.7f);
		BTCore.ManBImage.color = new Color(1, 1, 1, 1);
		BTCore.ManBImage.rectTransform.localPosition =  new Vector3(543.93f, 489.1f, 0);
		BTCore.ManAImage.color = new Color(1, 1, 1, 0);
		BTCore.ManBFirstLookImage.color = new Color(1, 1, 1, 0);
		BTCore.TableImage.color = new Color(1, 1, 1, 0);
		BTCore.ManBNameText.color = OGGameUtil.HexToColor("16161600");
		BTCore.ManBFirstLookImage.sprite = Bridge.BridgeEnemySprites[RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder).SpriteIndex];
		BTCore.ManBNameText.text = "#" + (10 - TechMgr.Datastore.GameDb.OutterStageOrder) + "\n" + RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder).EnemyName;
		BTCore.ManBFirstLookImage.enabled = true;
		BTCore.ManBImage.enabled = false;
		BTCore.ManAImage.enabled = true;
		BTCore.ManBNameText.enabled = true;
		BTCore.IsAbleToHitBack = false;
		BTCore.IsHitBack = false;

		PlayerScore = 0;
		EnemyScore = 0;
		PlayerScoreText.text = string.Empty + PlayerScore;
		EnemyScoreText.text = string.Empty + EnemyScore;

		PlayerScorePadImage.enabled = true;
		EnemyScorePadImage.enabled = true;
		PlayerScoreText.enabled = true;
		EnemyScoreText.enabled = true;
		DotText.enabled = true;

		RoundCount = 0;
		// The model is initialised before the level load, which picks index stage*5 + 1 because
		// PlayerScore was just zeroed.
		RivalModeModel.Init();
		RivalModeModel.LoadLevelProb(TechMgr.Datastore.GameDb.OutterStageOrder*5+PlayerScore + 1);
		isThisMatchAlreadyRevive = false;

		LeanTween.delayedCall(0.7f, ()=>{
			LeanTween.alpha(BTCore.TableImage.rectTransform, 1, 0.2f);
		});
		LeanTween.delayedCall(0.8f, ()=>{
			LeanTween.alpha(BTCore.ManBFirstLookImage.rectTransform, 1, 0.4f);
			LeanTween.alpha(BTCore.ManAImage.rectTransform, 1, 0.4f);
			LeanTween.textAlpha(BTCore.ManBNameText.rectTransform, 1, 0.4f);
			// The three-point rule shows on stage 0 and the five-point rule on stage 5 while
			// GameDb's matching shown flag is unset; RuleAlertOKBtnClick then starts play.
			// Otherwise play starts here and controls unlock after 1.75 s.
			if((TechMgr.Datastore.GameDb.OutterStageOrder == 0 && !TechMgr.Datastore.GameDb.isWin3BallToPassShow) || 
			   (TechMgr.Datastore.GameDb.OutterStageOrder == 5 && !TechMgr.Datastore.GameDb.isWin5BallToPassShow)){
				LeanTween.delayedCall(0.8f,()=>{
					ruleGameObjTmp = Instantiate(RuleGroup, m_canvas.transform);
					ruleGameObjTmp.transform.SetSiblingIndex(10);
					ruleGameObjTmp.transform.localPosition = new Vector3(-1500f, 0, 0);

					RivalModeRule alert = ruleGameObjTmp.GetComponent<RivalModeRule>();
					alert.OKBtnClickDelegate += RuleAlertOKBtnClick;

					if(TechMgr.Datastore.GameDb.OutterStageOrder == 0){
						alert.RuleText.text = "Win 3 ball to win the game.";
						alert.PlayerScoreText.text = "3";
					}else if(TechMgr.Datastore.GameDb.OutterStageOrder == 5){
						alert.RuleText.text = "Win 5 ball to win the game.";
						alert.PlayerScoreText.text = "5";
					}

					LeanTween.moveLocalX(ruleGameObjTmp, 0, 0.5f).setEase(LeanTweenType.easeOutBack);
					LeanTween.scale(alert.playerScorePad, Vector3.one * 1.2f, 0.3f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(300);
					LeanTween.scale(alert.OKBtnImage.gameObject, Vector3.one * 1.05f, 0.8f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(300);
				});
			}else{
				Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.1f);
				BTCore.StartRun(true);
				LeanTween.delayedCall(1.75f,()=>{
					LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y + 30, 0.05f).
											setLoopPingPong(1)
											.setOnComplete(
												()=>{
													BTCore.ManBFirstLookImage.enabled = false;
													BTCore.ManBImage.enabled = true;
												}
											);
					TouchBlockEnable(false);
					ShowHitBtn(1);
				});
			}
		});
	}

	/// <summary>
	/// Tutorial entry: both players fully visible, score display hidden, revive allowance cleared.
	/// </summary>
	public void Reset_EnterTutorial()
	{
		BTCore.ManBImage.color = new Color(1, 1, 1, 1);
		BTCore.ManAImage.color = new Color(1, 1, 1, 1);

		PlayerScorePadImage.enabled = false;
		EnemyScorePadImage.enabled = false;
		PlayerScoreText.enabled = false;
		EnemyScoreText.enabled = false;
		DotText.enabled = false;
		isThisMatchAlreadyRevive = false;

	}

	/// <summary>
	/// Scales controls to the screen width measured in 2272-tall reference units. For 1080×1920
	/// that width is 1080/(1920/2272) ≈ 1278, so each swipe panel is ≈ 639 wide and the buttons
	/// scale by ≈ 0.998. For 1125×2436 the width is ≈ 1049, giving ≈ 525-wide panels and ≈ 0.82
	/// scale.
	/// </summary>
	public void Reset_ControlPanelToFitResolution()
	{
		GoLeftPanel.rectTransform.sizeDelta = new Vector2(1280 * (Screen.width/(Screen.height/2272f))/1280/2, 2272);
		GoRightPanel.rectTransform.sizeDelta = new Vector2(1280 * (Screen.width/(Screen.height/2272f))/1280/2, 2272);
		HitLeftBtnImage.rectTransform.localScale = Vector3.one * (Screen.width / (Screen.height / 2272f)) / 1280;
		HitRightBtnImage.rectTransform.localScale = Vector3.one * (Screen.width / (Screen.height / 2272f)) / 1280;
	}

	/// <summary>
	/// Re-enables and fades in the hit buttons over 0.5 s, with a sprite picked by stage % 5.
	/// Shadows fade to a fifth of the given alpha. Swipe panels are re-enabled here too, undoing
	/// LoseAnim.
	/// </summary>
	public void ShowHitBtn(float alpha)
	{
		HitRightBtnImage.sprite = HitBtnSprites[TechMgr.Datastore.GameDb.OutterStageOrder%5];
		HitLeftBtnImage.sprite = HitBtnSprites[TechMgr.Datastore.GameDb.OutterStageOrder%5];

		HitRightBtnImage.enabled = true;
		HitRightBtnText.enabled = true;
		HitLeftBtnImage.enabled = true;
		HitLeftBtnText.enabled = true;
		GoLeftPanel.enabled = true;
		GoRightPanel.enabled = true;
		LeanTween.alpha(HitRightBtnImage.rectTransform, alpha, 0.5f).setEase(LeanTweenType.easeInSine);
		LeanTween.alpha(HitLeftBtnImage.rectTransform, alpha, 0.5f).setEase(LeanTweenType.easeInSine);
		LeanTween.alpha(HitRightBtnShadowImage.rectTransform, 0.2f * alpha, 0.5f).setEase(LeanTweenType.easeOutSine);
		LeanTween.alpha(HitLeftBtnShadowImage.rectTransform, 0.2f * alpha, 0.5f).setEase(LeanTweenType.easeOutSine);
		LeanTween.textAlpha(HitRightBtnText.rectTransform, alpha, 0.5f).setEase(LeanTweenType.easeInSine);
		LeanTween.textAlpha(HitLeftBtnText.rectTransform, alpha, 0.5f).setEase(LeanTweenType.easeInSine);
	}

	/// <summary>
	/// Fades the buttons out over 0.5 s but leaves them enabled, so ShowHitBtn can fade them back
	/// without re-enabling.
	/// </summary>
	public void HideHitBtnManually()
	{
		LeanTween.alpha(HitRightBtnImage.rectTransform, 0, 0.5f).setEase(LeanTweenType.easeOutSine);
		LeanTween.alpha(HitLeftBtnImage.rectTransform, 0, 0.5f).setEase(LeanTweenType.easeOutSine);
		LeanTween.alpha(HitRightBtnShadowImage.rectTransform, 0, 0.5f).setEase(LeanTweenType.easeOutSine);
		LeanTween.alpha(HitLeftBtnShadowImage.rectTransform, 0, 0.5f).setEase(LeanTweenType.easeOutSine);
		LeanTween.textAlpha(HitRightBtnText.rectTransform, 0, 0.5f).setEase(LeanTweenType.easeOutSine);
		LeanTween.textAlpha(HitLeftBtnText.rectTransform, 0, 0.5f).setEase(LeanTweenType.easeOutSine);
	}

	/// <summary>
	/// Disables the buttons and sets every alpha to 0 with zero-length tweens. Shadows stay enabled
	/// but become invisible.
	/// </summary>
	public void HideHitBtnImmidiatly()
	{
		HitRightBtnImage.enabled = false;
		HitRightBtnText.enabled = false;
		HitLeftBtnImage.enabled = false;
		HitLeftBtnText.enabled = false;
		LeanTween.alpha(HitRightBtnImage.rectTransform, 0, 0f).setEase(LeanTweenType.easeOutSine);
		LeanTween.alpha(HitLeftBtnImage.rectTransform, 0, 0f).setEase(LeanTweenType.easeOutSine);
		LeanTween.alpha(HitRightBtnShadowImage.rectTransform, 0, 0f).setEase(LeanTweenType.easeOutSine);
		LeanTween.alpha(HitLeftBtnShadowImage.rectTransform, 0, 0f).setEase(LeanTweenType.easeOutSine);
		LeanTween.textAlpha(HitRightBtnText.rectTransform, 0, 0f).setEase(LeanTweenType.easeOutSine);
		LeanTween.textAlpha(HitLeftBtnText.rectTransform, 0, 0f).setEase(LeanTweenType.easeOutSine);
	}

	/// <summary>
	/// Tween ids kept so the release handlers can cancel a press movement that is still running.
	/// </summary>
	int leantweenLeftBtnClickID;
	int leantweenRightBtnClickID;
	
	/// <summary>
	/// Press animation: the button drops 30 over 0.05 s and its shadow hides.
	/// </summary>
	public void LeftBtnDownAnim()
	{
		leantweenLeftBtnClickID = LeanTween.moveLocalY(HitLeftBtnImage.gameObject, HitLeftBtnImage.transform.localPosition.y-30, 0.05f).id;
		HitLeftBtnShadowImage.enabled = false;
	}

	public void RightBtnDownAnim()
	{
		leantweenRightBtnClickID = LeanTween.moveLocalY(HitRightBtnImage.gameObject, HitRightBtnImage.transform.localPosition.y-30, 0.05f).id;
		HitRightBtnShadowImage.enabled = false;
	}

	/// <summary>
	/// Release: cancels the press tween, brings back the shadow and snaps the button to its rest
	/// position; the right button uses the mirrored x.
	/// </summary>
	public void LeftBtnUpAnim()
	{
		LeanTween.cancel(leantweenLeftBtnClickID);
		HitLeftBtnShadowImage.enabled = true;
		HitLeftBtnImage.rectTransform.localPosition = new Vector3(-75.20f, -742, 0);
	}

	public void RightBtnUpAnim()
	{
		LeanTween.cancel(leantweenRightBtnClickID);
		HitRightBtnShadowImage.enabled = true;
		HitRightBtnImage.rectTransform.localPosition = new Vector3(75.20f, -742, 0);
	}

	/// <summary>
	/// Pauses or resumes the bridge and audience and hides or shows the controls and score display.
	/// The bridge object is activated for both pause and resume, while OnViewDisable turns it back
	/// off.
	/// </summary>
	public void Pause(bool pause)
	{
		isGamePause = pause;

		Bridge.gameObject.SetActive(true);
		Bridge.Pause(pause);
		Audiance.Pause(pause);
		HitLeftBtnImage.gameObject.SetActive(!pause);
		HitRightBtnImage.gameObject.SetActive(!pause);
		HitLeftBtnShadowImage.gameObject.SetActive(!pause);
		HitRightBtnShadowImage.gameObject.SetActive(!pause);
		EnemyScorePadImage.gameObject.SetActive(!pause);
		PlayerScorePadImage.gameObject.SetActive(!pause);
		EnemyScoreText.gameObject.SetActive(!pause);
		PlayerScoreText.gameObject.SetActive(!pause);
		DotText.gameObject.SetActive(!pause);
	}
}
