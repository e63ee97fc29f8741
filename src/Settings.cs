/*
 * Drives the in-game settings overlay. A toggle button pauses or resumes the game, its rival mode
 * scene and all tweens, and slides the settings list, coach image and restore button shadow. Tween
 * ids are kept so a second tap can cancel moves still running. Other handlers return to the home
 * view or scroll the credits, and ResetOnLeaveScene puts positions back.
 */
using UnityEngine;
using UnityEngine.UI;

public class Settings : MonoBehaviour
{
    public GameObject SettingListGroup, CreditPanel, RivalModeLeaderBoardGroup;

    public Image BgImage, SettingBtnImage, SettingBtnBgImage, SettingBgImage,
                 SettingBtnShadowImage, SettingBtnTouchPanel;

    public Image HomeBtnImage, VolumeBtnImage, FacebookBtnImage, RateUsBtnImage,
                CreditBtnImage, RestoreBtnShadowImage, RestoreBtnImage;

    public Image NoAdsImage, CoachImage;

    public Sprite CrossSprite, ListSprite, MuteSprite, UnMuteSprite;

    private bool IsSettingShow;
    /// <summary>
    /// Ids of the latest moves started in SettingBtnHide, cancelled before each new toggle or hide.
    /// </summary>
    private int settingListAnimId, coachAnimId, restoreAnimId;
    private Vector3 topRightAnchor;
    private Color BgColorTmp = new Color(255.0f / 255f, 203.0f / 255f, 57.0f / 255f, 0.7f);

    public void Init()
    {
        Debug.Log(GameMgr.Instance.UIScaleFactor);

        // Half the screen width in units of a 2272-high reference. On 1080x1920 the scale is
        // 1920/2272 and x is 540*2272/1920 = 639.
        topRightAnchor = new Vector3(Screen.width / 2f / (Screen.height / 2272f), 2272);
    }

    public void OnSettingBtnDown()
    {
        IsSettingShow = !IsSettingShow;
        Debug.Log(IsSettingShow);

        // 如果在 SettingListGroup 收起來前 (刪 Canvas) 又點了一次 Btn, 會壞掉 要 cancel LeanTween
        LeanTween.cancel(settingListAnimId);
        LeanTween.cancel(coachAnimId);
        LeanTween.cancel(restoreAnimId);

        // Core and RivalModeScene are paused only when present in the scene.
        Core core = FindObjectOfType<Core>();
        RivalModeScene rmScene = FindObjectOfType<RivalModeScene>();

        if (core != null)
        {
            core.Pause(IsSettingShow);
        }
        if (rmScene != null)
        {
            rmScene.Pause(IsSettingShow);
        }

        // 暂停所有 动画
        if (IsSettingShow)
            LeanTween.pauseAll();
        else
        {
            LeanTween.resumeAll();
            Debug.Log("Resume");
        }

        if (IsSettingShow)
        {
            CoachImage.gameObject.SetActive(IsSettingShow);
            SettingListGroup.SetActive(IsSettingShow);

            SettingBtnHide(0.05f);
        }
        else
        {
            SettingBtnImage.sprite = ListSprite;

            SettingBtnShow(0.05f);

            // The closure reads IsSettingShow when it fires, so a tap within the 0.3 seconds
            // leaves the panels as the new state sets them.
            LeanTween.delayedCall(0.3f, () =>
            {
                CoachImage.gameObject.SetActive(IsSettingShow);
                SettingListGroup.SetActive(IsSettingShow);
                BgImage.gameObject.SetActive(IsSettingShow);
                RestoreBtnShadowImage.gameObject.SetActive(IsSettingShow);
            });
        }
    }

    public void SetBgColor(Color color, float alpha)
    {
        BgColorTmp = new Color(color.r, color.g, color.b, alpha);
    }

    /// <summary>
    /// Fades the button back in, sets the shadow to 0.25 alpha, and accepts taps again.
    /// </summary>
    public void SettingBtnShow(float time)
    {
        LeanTween.alpha(SettingBtnImage.rectTransform, 1, time);
        LeanTween.alpha(SettingBtnBgImage.rectTransform, 1, time);
        LeanTween.alpha(SettingBtnShadowImage.rectTransform, 0.25f, time);
        SettingBtnTouchPanel.raycastTarget = true;
    }

    public void SettingBtnHide(float time)
    {
        // Taps are blocked at once, before the fade finishes.
        SettingBtnTouchPanel.raycastTarget = false;
        RestoreBtnShadowImage.gameObject.SetActive(false);
        LeanTween.cancel(settingListAnimId);
        LeanTween.cancel(coachAnimId);
        LeanTween.cancel(restoreAnimId);

        BgImage.gameObject.SetActive(false);

        // Each move is measured from topRightAnchor, so the panels' targets scale with screen
        // width. The end of the coach move deactivates the coach, the list and the restore shadow.
        restoreAnimId = LeanTween.moveLocalX(RestoreBtnShadowImage.gameObject, topRightAnchor.x + 600, .2f).id;
        coachAnimId = LeanTween.moveLocalX(CoachImage.gameObject, topRightAnchor.x + 925, 0.3f).setOnComplete(() =>
        {
            CoachImage.gameObject.SetActive(false);
            SettingListGroup.SetActive(false);
            RestoreBtnShadowImage.gameObject.SetActive(false);
        }).id;
        settingListAnimId = LeanTween.moveLocalX(SettingListGroup, SettingBtnImage.rectTransform.localPosition.x - 300, 0.12f).setEase(LeanTweenType.easeOutSine).id;

        LeanTween.alpha(SettingBtnImage.rectTransform, 0, time);
        LeanTween.alpha(SettingBtnBgImage.rectTransform, 0, time);
        LeanTween.alpha(SettingBtnShadowImage.rectTransform, 0, time);

        Debug.Log("HIDDDDDe");

    }

    public void OnHomeBtnDown()
    {
        // The home popup is deferred to the end of the frame, so cancelAll and the loop below run
        // first and the home intro tweens are not cancelled.
        GameMgr.Instance.Scenes.PopupAndShowScene<HomeScene>();

        //关掉其他场景
        BaseScene[] scenes = FindObjectsOfType<BaseScene>();
        LeanTween.cancelAll();

        for (int i = 0; i < scenes.Length; i++)
        {
            // Every scene other than HomeScene has its view disabled, not destroyed.
            if (scenes[i] as HomeScene == null)
                scenes[i].SetViewActive(false);
        }
    }

    public void OnVolumeBtnDown()
    {
    }

    public void OnFacebookBtnDown()
    {
    }

    public void OnRateUsBtnDown()
    {
    }

    public void OnCreditBtnDown()
    {
        CreditPanel.SetActive(true);
        // Scrolls the credits from top (1) to bottom (0) over 20 seconds.
        LeanTween.value(CreditPanel, (float value) =>
        {
            CreditPanel.GetComponent<ScrollRect>().verticalNormalizedPosition = value;
        }, 1, 0, 20);
    }

    public void OnNoAdsDown()
    {
    }

    public void ResetOnLeaveScene()
    {
        StopAllCoroutines();

        IsSettingShow = false;

        // Same x as the list's tween target in SettingBtnHide.
        SettingListGroup.transform.localPosition = new Vector3(SettingBtnImage.rectTransform.localPosition.x - 300, 350.9f, 0);

        CoachImage.transform.localPosition = new Vector3(1852, -567, 0);

        BgImage.gameObject.SetActive(false);
    }

    public void CreditAnim()
    {
    }
}
