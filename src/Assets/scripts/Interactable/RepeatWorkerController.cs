/*
 * Repeats the state sequence RepeatCount times. Each OnAllStatesFinished lowers the count and
 * restarts from the first state until the count reaches zero, and then interaction is disabled.
 * With RepeatCount 3, two restarts happen; with 0 or 1, interaction is disabled after the first
 * round.
 */
using UnityEngine;

namespace Interactable
{
    public class RepeatWorkerController : WorkerController
    {
        public int RepeatCount = 1;

        private int _count;

        private void Start()
        {
            _count = RepeatCount;
            Self.StatesApi.OnAllStatesFinished.AddListener(OnRoundFinished);
        }

        public void ResetCount()
        {
            _count = RepeatCount;
        }

        private void OnRoundFinished()
        {
            _count--;
            if (_count > 0)
            {
                Self.StatesApi.ResetMe();
                return;
            }

            Self.DisableInteracation();
        }
    }
}
