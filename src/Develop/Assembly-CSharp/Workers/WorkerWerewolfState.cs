/*
 * Turns a worker into a hidden, motionless werewolf until the curse is cleared or the weather
 * stops being MOON. Entering hides the worker, disables its animator and spawns the curse
 * interactable at the stoned_pos child transform. When all of that interactable's states finish,
 * WerewolfEffect is cleared and the worker wakes through AwakeAnimationState. Exit restores
 * visibility and animation, cancels and destroys the spawned interactable, and removes the weather
 * listener.
 */
using UnityEngine;

namespace game
{
    public class WorkerWerewolfState : BaseState
    {
        private readonly IWorker _worker;
        private Interactable.InteractableObject _removeCurseInteractable;
        private readonly Interactable.InteractableObject _cursedWorkerPrefab;

        public WorkerWerewolfState(IWorker worker)
        {
            _worker = worker;
            _cursedWorkerPrefab = CLevelController.Instance.WerewolfCursePrefab;
        }

        public override void OnStateExit()
        {
            CLevelController.Instance.WeatherController.OnWeatherChange.RemoveListener(OnWeatherChange);
            _worker.CharacterController.IsVisible = true;
            _worker.CharacterController.Animator.enabled = true;
            _removeCurseInteractable.CancelInteraction();
            Object.Destroy(_removeCurseInteractable.gameObject);
        }

        public override void OnStateEnter()
        {
            _worker.CharacterController.StopMoving();
            _worker.CharacterController.Animator.enabled = false;
            _worker.CharacterController.IsVisible = false;
            _removeCurseInteractable = Object.Instantiate(_cursedWorkerPrefab, _worker.transform);
            _removeCurseInteractable.transform.position = _worker.transform.Find("stoned_pos").position;
            _removeCurseInteractable.StatesApi.OnAllStatesFinished.AddListener(() =>
            {
                _worker.CharacterController.ClearEffectByType(typeof(WerewolfEffect));
                _worker.CharacterController.StateMachine.SetState(new AwakeAnimationState(_worker));
            });
            CLevelController.Instance.WeatherController.OnWeatherChange.AddListener(OnWeatherChange);
        }

        /// <summary>
        /// Any weather other than MOON ends the state through ToDefaultState. Unlike the
        /// interactable path, this does not clear WerewolfEffect.
        /// </summary>
        private void OnWeatherChange(WeatherTypes weather)
        {
            if (weather != WeatherTypes.MOON)
            {
                _worker.ToDefaultState();
            }
        }
    }
}
