/*
 * Base for dashboard widgets. It holds the warning flag and mirrors it to the slot animator's
 * "warn" bool, and it stores tutorial mode for subclasses. The Space key toggles the warning, and
 * Stop clears the warning and disables the component so its Update no longer runs.
 */
using UnityEngine;

public class WidgetBase : MonoBehaviour
{
    public Animator slotAnimator;
    private bool isWarning;
    protected bool isTutorialMode;

    public bool IsWarning
    {
        get
        {
            return isWarning;
        }
    }

    public virtual void Warn()
    {
        isWarning = true;
        slotAnimator.SetBool("warn", true);
    }

    public virtual void BackToSafety()
    {
        isWarning = false;
        slotAnimator.SetBool("warn", false);
    }

    public virtual void SetTutorialMode(bool tutorialMode)
    {
        isTutorialMode = tutorialMode;
    }

    /// <summary>
    /// Subclasses that override this call it first, so the Space toggle works on each widget.
    /// </summary>
    protected virtual void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            if (IsWarning)
            {
                BackToSafety();
            }
            else
            {
                Warn();
            }
        }
    }

    public virtual void Stop()
    {
        BackToSafety();
        this.enabled = false;
    }
}
