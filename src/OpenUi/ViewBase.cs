/*
 * The base of every OpenUi view (windows, modals, buttons). Show and Hide play the view's
 * transition over transitionTime seconds of unscaled time (run backwards to hide), then leave the
 * view active or inactive and call back. With no transition, or while the view is not in an active
 * hierarchy, the change is immediate.
 */
using System;
using System.Collections;
using OpenUi.Transition;
using UnityEngine;

namespace OpenUi
{
    public class ViewBase : MonoBehaviour
    {
        public TransitionType transition;
        public float transitionTime = 0.25f;

        private Vector3 restScale, restPosition;
        private Coroutine running;

        protected virtual void Awake()
        {
            restScale = transform.localScale;
            restPosition = transform.localPosition;
        }

        public void Show(Action onShown)
        {
            Play(true, onShown);
        }

        public void Hide(Action onHidden)
        {
            Play(false, onHidden);
        }

        private void Play(bool show, Action done)
        {
            if (running != null)
            {
                StopCoroutine(running);
                running = null;
                Apply(1f);
            }
            else if (gameObject.activeSelf == show)
            {
                if (done != null) done();
                return;
            }
            gameObject.SetActive(true);
            if (transition == TransitionType.none || !gameObject.activeInHierarchy)
            {
                gameObject.SetActive(show);
                if (done != null) done();
                return;
            }
            running = StartCoroutine(Transit(show, done));
        }

        private IEnumerator Transit(bool show, Action done)
        {
            for (float t = 0f; t < transitionTime; t += Time.unscaledDeltaTime)
            {
                Apply(show ? t / transitionTime : 1f - t / transitionTime);
                yield return null;
            }
            Apply(1f);
            running = null;
            gameObject.SetActive(show);
            if (done != null) done();
        }

        // k is 1 at rest (shown) and 0 fully hidden; a slide moves in its direction as k grows.
        private void Apply(float k)
        {
            Vector3 scale = restScale, position = restPosition;
            switch (transition)
            {
                case TransitionType.fade:
                    CanvasGroup group = GetComponent<CanvasGroup>();
                    if (group == null) group = gameObject.AddComponent<CanvasGroup>();
                    group.alpha = k;
                    break;
                case TransitionType.scale: scale *= k; break;
                case TransitionType.scaleX: scale.x *= k; break;
                case TransitionType.scaleY: scale.y *= k; break;
                case TransitionType.slideLeft: position.x += (1f - k) * Screen.width; break;
                case TransitionType.slideRight: position.x -= (1f - k) * Screen.width; break;
                case TransitionType.slideUp: position.y -= (1f - k) * Screen.height; break;
                case TransitionType.slideDown: position.y += (1f - k) * Screen.height; break;
            }
            transform.localScale = scale;
            transform.localPosition = position;
        }
    }
}
