/*
 * The short "how to rate" tutorial shown before the store opens: the Android or iOS group is shown
 * for a moment, hidden again, and then OGRateUs opens the app store.
 */
using System.Collections;
using UnityEngine;

public class OGRateUsTutorialController : MonoBehaviour
{
    public GameObject AndroidGroup;
    public GameObject IOSGroup;

    private const float ShowSeconds = 2.5f;

    public void ShowAnimation()
    {
        if (OGPlatform.IsIOS)
            ShowIOSAnimation();
        else
            ShowAndroidAnimation();
    }

    public void ShowAndroidAnimation()
    {
        StartCoroutine(PlayAnimation(AndroidGroup));
    }

    public void ShowIOSAnimation()
    {
        StartCoroutine(PlayAnimation(IOSGroup));
    }

    private IEnumerator PlayAnimation(GameObject group)
    {
        group.SetActive(true);
        yield return new WaitForSeconds(ShowSeconds);
        group.SetActive(false);
        TechMgr.RateUs.__OpenAppStore();
    }
}
