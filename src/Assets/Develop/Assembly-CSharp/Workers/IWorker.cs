/*
 * Describes what CUnitController and targets need from a unit: where it is and how it moves, what
 * it carries, which target it holds, and the road points it returns to. It also offers ways to
 * reset it, stop it, drop a target or switch speed. WorkerType is the value that order dispatch
 * and zone queries filter on.
 */
using UnityEngine;

namespace game
{
    public interface IWorker
    {
        Transform transform { get; }
        CharacterController CharacterController { get; }
        CharacterStateMachine StateMachine { get; }
        WorkerConfig Config { get; }
        ResourceList Bag { get; set; }
        IWorkerTarget CurrentTarget { get; set; }
        Point HomePoint { get; set; }
        Point StayIdlePoint { get; set; }
        E_PEOPLE_TYPE WorkerType { get; set; }
        GameObject GetGameObject();
        void ToDefaultState();
        void StopWorking();
        void RemoveTarget(IWorkerTarget target);
        void SetSpeedMode(WorkerSpeedMode mode);
    }
}
