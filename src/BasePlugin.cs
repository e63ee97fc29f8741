/*
 * Base of every TechMgr plugin: whether TechMgr always initializes it (IsCorePlugin), its log
 * switch, and the hooks TechMgr calls: Init, backdoor registration and application pause.
 */
using UnityEngine;

public class BasePlugin : MonoBehaviour
{
    protected bool m_logEnabled;

    public bool IsCorePlugin { get; set; }

    public virtual bool LogEnabled { get { return m_logEnabled; } set { m_logEnabled = value; } }

    public virtual void Init() { }

    public virtual void _RegisterBackdoor() { }

    public virtual void _OnApplicationPause(bool pauseStatus) { }
}
