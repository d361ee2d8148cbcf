/*
 * Marks a character as cursed for a timed StatusEffect and, while active, listens for weather
 * changes. When the weather turns to MOON it starts a watcher coroutine that waits until the
 * worker can be scared, then switches it into WorkerWerewolfState. Any later weather change stops
 * a pending watcher first. ClearEffect removes the listener and stops the watcher so nothing fires
 * after the effect ends. Only changes that arrive while the effect is active start the watcher;
 * the weather at the moment of applying is not checked.
 */
using System.Collections;
using UnityEngine;

namespace game
{
    public class WerewolfEffect : StatusEffect
    {
        private Coroutine _curseCoroutine;
        private Worker _worker;

        public WerewolfEffect(CharacterController characterController, float duration) : base(characterController, duration)
        {
            // The Worker component is looked up once here and read later by the watcher.
            _worker = CharacterController.GetComponent<Worker>();
        }

        protected override void ApplyEffect()
        {
            CharacterController.SetEffectByName(CharacterController.ParticleEffects.WEREWOLF, true);
            CLevelController.Instance.WeatherController.OnWeatherChange.AddListener(OnWeatherChange);
        }

        public override void ClearEffect()
        {
            base.ClearEffect();
            CharacterController.SetEffectByName(CharacterController.ParticleEffects.WEREWOLF, false);
            CLevelController.Instance.WeatherController.OnWeatherChange.RemoveListener(OnWeatherChange);
            if (_curseCoroutine != null)
            {
                CharacterController.StopCoroutine(_curseCoroutine);
                _curseCoroutine = null;
            }
        }

        private void OnWeatherChange(WeatherTypes weather)
        {
            // Stopping first keeps at most one watcher alive, even across repeated MOON events.
            if (_curseCoroutine != null)
            {
                CharacterController.StopCoroutine(_curseCoroutine);
                _curseCoroutine = null;
            }

            if (weather == WeatherTypes.MOON)
            {
                _curseCoroutine = CharacterController.StartCoroutine(CurseCoroutine());
            }
        }
        
        private IEnumerator CurseCoroutine()
        {
            while (true)
            {
                yield return null;
                if (_worker.CanBeScared)
                {
                    // if it can be scared, wait half a second and recheck for interaction cancel
                    yield return new WaitForSeconds(0.5f);
                    // CanBeScared must hold on two checks half a second apart before the worker
                    // transforms.
                    if (_worker.CanBeScared)
                    {
                        break;
                    }
                }
            }
            _worker.CurrentTarget?.CancelInteraction();
            _worker.StateMachine.SetState(new WorkerWerewolfState(_worker));
        }
    }
}
