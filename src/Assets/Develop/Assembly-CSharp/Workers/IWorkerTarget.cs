using System;
using System.Collections.Generic;
using UnityEngine;

namespace game
{
    /// <summary>
    /// Contract for anything a worker can be sent to: a road point to walk to with an offset, a
    /// list of cancel callbacks, and a hook that receives the arriving worker.
    /// </summary>
    public interface IWorkerTarget
    {
        GameObject gameObject { get; }
        Point RoadPoint { get; }
        Vector3 OffsetPoint { get; }
        List<Action> CancelInteractionDelegates { get; }
        void CancelInteraction();
        void OnWorkerArrived(IWorker worker);
    }
}
