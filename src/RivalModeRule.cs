/*
 * Holds references to a rule panel's UI elements and forwards OK button clicks to whichever
 * handler is assigned.
 */
using UnityEngine;
using UnityEngine.UI;
public class RivalModeRule : MonoBehaviour
{
    public GameObject RuleGroup;
    public GameObject playerScorePad;
    public Text RuleText;
    public Text PlayerScoreText;
    public Image OKBtnImage;
    public OKBtnClickEvent OKBtnClickDelegate;
    public delegate void OKBtnClickEvent();
    public void OnOKBtnClick()
    {
        // The handler must be assigned before a click, since invoking a null delegate throws
        // NullReferenceException.
        OKBtnClickDelegate();
    }
}
