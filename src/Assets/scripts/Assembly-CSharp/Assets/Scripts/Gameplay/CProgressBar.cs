/*
 * Drives an Image fill as a 0..1 percent, either set directly or filled over time by a coroutine
 * that calls back on reaching 1. The bar's color can be swapped and later restored. Percent is
 * kept even when no image is assigned.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public class CProgressBar : MonoBehaviour
    {
        [SerializeField] private Image _bar;

        private Color? _defaultColor;
        private Coroutine _filling;

        public float Percent { get; private set; }

        public void FillPercentAmount(float percent)
        {
            Percent = Mathf.Clamp01(percent);
            if (_bar != null)
            {
                _bar.fillAmount = Percent;
            }
        }

        public void SetBarColor(Color color)
        {
            if (_bar != null)
            {
                // The first color change remembers the original color and later changes keep that
                // value, so SetDefaultBarColor restores the color from before any change.
                _defaultColor ??= _bar.color;
                _bar.color = color;
            }
        }

        public void SetDefaultBarColor()
        {
            // Does nothing until a color has been set at least once.
            if (_defaultColor.HasValue)
            {
                SetBarColor(_defaultColor.Value);
            }
        }

        public void StartFilling(float time, float startValue, Action onComplete)
        {
            // A new fill replaces a running one, and the old fill's callback never runs.
            if (_filling != null)
            {
                StopCoroutine(_filling);
            }

            _filling = StartCoroutine(Filling(time, startValue, onComplete));
        }

        private IEnumerator Filling(float time, float startValue, Action onComplete)
        {
            var value = startValue;
            FillPercentAmount(value);
            while (value < 1f)
            {
                yield return null;
                // Each frame adds deltaTime / time. For example, time 2 and startValue 0.5 at 60
                // fps reach 1 after about 60 frames. A time of 0 or less fills completely one
                // frame later.
                value += time > 0f ? Time.deltaTime / time : 1f;
                FillPercentAmount(value);
            }

            // Cleared before the callback runs, so a callback that calls StartFilling does not
            // stop its own new fill.
            _filling = null;
            onComplete?.Invoke();
        }
    }
}
