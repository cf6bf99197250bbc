/*
 * Fades a full-screen image to black (FadeIn) and back (FadeOut), then runs the given action. Kept
 * across scenes; a missing one is made on first use. A newer fade takes over from the running one.
 * With AutomaticSceneLoadedFadeOut on, every loaded scene fades back out by itself. Runs on
 * unscaled time, so a paused game still fades.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FadeInOutController : MonoBehaviour
{
    #region Publics
    public Image fadeImage;
    public float defaultDuration = 0.5f;

    public static FadeInOutController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<FadeInOutController>();
                if (instance == null)
                    new GameObject("FadeInOutController").AddComponent<FadeInOutController>();
            }
            return instance;
        }
    }
    #endregion

    #region Privates
    static FadeInOutController instance;
    bool autoFadeOut;
    int fadeId;
    #endregion

    #region Monobehaviours
    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        if (fadeImage == null)
        {
            fadeImage = gameObject.AddComponent<Image>();
            fadeImage.color = Color.black;
        }
        SetAlpha(0f);
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }
    #endregion

    #region Methods
    public void AutomaticSceneLoadedFadeOut(bool active)
    {
        autoFadeOut = active;
    }

    public void FadeIn(Action onComplete, float duration = 0.5f, float delay = 0f)
    {
        StartCoroutine(cFade(1f, duration, delay, onComplete, ++fadeId));
    }

    public void FadeOut(float duration)
    {
        FadeOut(null, duration);
    }

    public void FadeOut(Action onComplete, float duration, float delay = 0f)
    {
        StartCoroutine(cFade(0f, duration, delay, onComplete, ++fadeId));
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (autoFadeOut) FadeOut(defaultDuration);
    }

    IEnumerator cFade(float target, float duration, float delay, Action onComplete, int id)
    {
        if (delay > 0f) yield return new WaitForSecondsRealtime(delay);
        float start = fadeImage.color.a;
        for (float t = 0f; t < duration; t += Time.unscaledDeltaTime)
        {
            if (id != fadeId) yield break;
            SetAlpha(Mathf.Lerp(start, target, t / duration));
            yield return null;
        }
        if (id != fadeId) yield break;
        SetAlpha(target);
        if (onComplete != null) onComplete();
    }

    void SetAlpha(float alpha)
    {
        Color color = fadeImage.color;
        color.a = alpha;
        fadeImage.color = color;
        fadeImage.enabled = alpha > 0f;
    }
    #endregion
}
