/*
 * Counts a given time down on each unpaused frame and shows the remaining share on an optional
 * Image fill. On reaching zero it stops, fires the one-shot callback, then fires OnTimerComplete.
 * Starting again resets the time, callback and pause; StopTimer ends the count without firing
 * anything.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace game
{
    public class CountDownTimer : MonoBehaviour
    {
        public UnityEvent OnTimerComplete = new UnityEvent();

        [SerializeField] private Image _image;

        private Action _onComplete;
        private float _time;
        private bool _reverse;
        private bool _paused;

        public bool IsRunning { get; private set; }
        public float TimeLeft { get; private set; }

        public void StartTimer(float time, Action onComplete = null)
        {
            Run(time, false, onComplete);
        }

        public void StartTimerReverse(float time)
        {
            Run(time, true, null);
        }

        /// <summary>
        /// Restarting a running timer drops its old callback.
        /// </summary>
        private void Run(float time, bool reverse, Action onComplete)
        {
            _time = time;
            TimeLeft = time;
            _reverse = reverse;
            _onComplete = onComplete;
            _paused = false;
            IsRunning = true;
            // The image starts full, or empty in reverse mode.
            UpdateImage();
        }

        public void StopTimer()
        {
            IsRunning = false;
            _onComplete = null;
        }

        public void Pause()
        {
            _paused = true;
        }

        public void Unpause()
        {
            _paused = false;
        }

        public void SetImageActive(bool active)
        {
            if (_image != null)
            {
                _image.gameObject.SetActive(active);
            }
        }

        private void Update()
        {
            if (!IsRunning || _paused)
            {
                return;
            }

            // Clamped at 0 so the fill never goes past its end.
            TimeLeft = Mathf.Max(0f, TimeLeft - Time.deltaTime);
            UpdateImage();
            if (TimeLeft > 0f)
            {
                return;
            }

            IsRunning = false;
            // The callback is cleared before it runs, so a callback that restarts the timer keeps
            // its new callback.
            var onComplete = _onComplete;
            _onComplete = null;
            onComplete?.Invoke();
            OnTimerComplete.Invoke();
        }

        private void UpdateImage()
        {
            // With a start time of 0 or less the image is left untouched, and the timer completes
            // on the next Update.
            if (_image == null || _time <= 0f)
            {
                return;
            }

            // For example, 10 s with 2.5 s left gives a fill of 0.25, or 0.75 in reverse mode.
            var left = TimeLeft / _time;
            _image.fillAmount = _reverse ? 1f - left : left;
        }
    }
}
