/*
 * Base of the popup classes. Show and Hide switch the whole object hierarchy active or inactive,
 * and both leave the component disabled, so per-frame methods run only after a subclass enables it
 * again. HideComplete is a hook that runs only when Hide actually deactivated the object.
 */
using NorvaDex.Patterns;
using NorvaDex.Utils;
using UnityEngine;
public abstract class BaseUI : MonoBehaviour
{
    protected BaseUI()
    {
    }
    void Start()
    {
        enabled = false;
    }
    public virtual void Show()
    {
        enabled = false;
        if (!CommonUtil.GetActive(this.gameObject))
        {
            CommonUtil.SetActiveRecursively(this.gameObject, true);
        }
    }
    public virtual void Hide()
    {
        enabled = false;
        if (CommonUtil.GetActive(this.gameObject))
        {
            CommonUtil.SetActiveRecursively(this.gameObject, false);
            HideComplete();
        }
    }
    protected virtual void HideComplete()
    {
    }
}
