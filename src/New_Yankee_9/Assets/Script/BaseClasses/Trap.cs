/*
 * Springs once when any worker of type E_WORKER comes within ActiveRadius. Update polls the
 * level's unit controller every frame until then. TriggerTrap enables the trap's interactable,
 * puts the first worker found into WorkerTrappedState bound to that interactable, and raises
 * OnTrapActivated.
 */
using Interactable;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace game
{
    public class Trap : MonoBehaviour
    {
        public float ActiveRadius = 0.5f;
        public UnityEvent OnTrapActivated = new UnityEvent();

        [SerializeField] private InteractableObject TrapInteractable;

        [SerializeField] private SpriteRenderer _radarImage;
        
        private bool _isTrappedTriggered = false;

        private void OnValidate()
        {
            if (_radarImage?.sprite == null) return;
            // Scales the radar sprite to the trigger diameter, e.g. radius 0.5 on a 1-unit sprite
            // gives scale 1.
            _radarImage.transform.localScale = new Vector3(
                2 * ActiveRadius / _radarImage.sprite.bounds.size.x,
                2 * ActiveRadius / _radarImage.sprite.bounds.size.y, 1);
        }

        private void Update()
        {
            // Nothing in this class clears the flag, so after one trigger the trap stops polling
            // for good.
            if (_isTrappedTriggered) return;

            var workersInZone =
                CLevelController.Instance.GetUnitController()
                    .GetWorkersInZone(transform.position, ActiveRadius, E_PEOPLE_TYPE.E_WORKER);

            if (workersInZone.Count > 0)
                TriggerTrap(workersInZone[0]);
        }

        private void TriggerTrap(IWorker worker)
        {
            _isTrappedTriggered = true;

            TrapInteractable.gameObject.SetActive(true);
            worker.StateMachine.SetState(new WorkerTrappedState(worker, TrapInteractable));
            
            OnTrapActivated.Invoke();
        }
    }
}
