/*
 * Counts unpaused time each frame and, once CycleLength is reached, starts over and invokes
 * OnRestore. That puts every target object into its manual time state. Targets come from the
 * inspector list, plus every object carrying TargetTag at Awake when the tag is set. The child
 * progress bar shows the elapsed fraction. InvokeRestore triggers the restore without touching the
 * timer.
 */
using System.Collections.Generic;
using System.Linq;
using Interactable;
using UnityEngine;
using UnityEngine.Events;

namespace game
{
    public class SpellCycle : MonoBehaviour
    {
        public float CycleLength;
        public List<InteractableObject> TargetObjects;
        public string TargetTag;
        
        public UnityEvent OnRestore = new UnityEvent();
        
        private CProgressBar _progressBar;
        private Coroutine _coroutine;
        private float _timePassed;
        private bool isPause;

        private void Awake()
        {
            _progressBar = GetComponentInChildren<CProgressBar>();
            
            // Restore is added in code, so any listeners set on OnRestore in the inspector run as
            // well.
            OnRestore.AddListener(Restore);
            if (!string.IsNullOrEmpty(TargetTag))
            {
                TargetObjects.AddRange(GameObject.FindGameObjectsWithTag(TargetTag)
                    .Select(obj => obj.GetComponent<InteractableObject>()));
            }
        }

        private void Restore()
        {
            TargetObjects.ForEach(o =>
            {
                o.ActivateManualTimeState();
            });
        }

        public void InvokeRestore()
        {
            OnRestore.Invoke();
        }

        public void Pause()
        {
            isPause = true;
        }

        public void Unpause()
        {
            isPause = false;
        }
        
        // Update is called once per frame
        void Update()
        {
            if (!isPause)
            {
                _timePassed += Time.deltaTime;
            }

            if (_timePassed >= CycleLength)
            {
                // The timer goes back to zero before the event fires, so the bar is drawn empty in
                // this same frame, right after the restore.
                _timePassed = 0f;
                OnRestore.Invoke();
            }
            
            _progressBar.FillPercentAmount(_timePassed / CycleLength);
        }
    }
}
