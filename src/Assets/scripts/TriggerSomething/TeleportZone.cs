/*
 * Activate teleports every worker within Radius of this object to TeleportationPoint, using one
 * coroutine per worker. Each worker is put into an animation wait state and a blast effect plays
 * at both ends. The worker is moved when the source animation is halfway through and returned to
 * its default state when it ends. Both effects are then destroyed.
 */
using System.Collections;
using UnityEngine;

namespace game
{
    public class TeleportZone : MonoBehaviour
    {
        public float Radius = 1.5f;

        [SerializeField]
        private Transform TeleportationPoint;
        
        [SerializeField] private SpriteRenderer _radarImage;
        private CLevelController _levelController;

        private void Awake()
        {
            // The radius preview starts hidden; OnValidate only scales it while editing.
            _radarImage.gameObject.SetActive(false);
        }

        private void OnValidate()
        {
            if (_radarImage.sprite == null) return;
            _radarImage.transform.localScale =
                new Vector3(2 * Radius / _radarImage.sprite.bounds.size.x,
                    2 * Radius / _radarImage.sprite.bounds.size.y, 1f);
        }


        public void Activate()
        {
            if (_levelController == null)
            {
                // Stored here because TeleportWorker reads the teleport prefab from this field.
                _levelController = CLevelController.Instance;
            }
            CLevelController.Instance.GetUnitController().GetAllWorkersInZone(transform.position, Radius).ForEach(w =>
            {
                StartCoroutine(TeleportWorker(w));
            });
        }


        IEnumerator TeleportWorker(IWorker worker)
        {
            // A worker already in the wait state, such as one still teleporting from an earlier
            // Activate, is skipped so it is not teleported twice.
            if(worker.StateMachine.CurrentState.GetType() == typeof(WorkerAnimationWaitState)) yield break;
            worker.StateMachine.SetState(new WorkerAnimationWaitState(worker));
            var prefab = _levelController.WorkerTeleportPrefab;
            var teleportFrom = Instantiate(prefab);
            var teleportTo = Instantiate(prefab);
            
            teleportFrom.transform.position = worker.transform.position;
            teleportTo.transform.position = TeleportationPoint.position;

            Animator animator = teleportFrom.GetComponent<Animator>();
            
            animator.Play("blast");
            teleportTo.GetComponent<Animator>().Play("blast");

            // Both waits follow only the source effect's animator on layer 0. A normalizedTime of
            // 0.5 is halfway through the clip.
            while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.5f)
            {
                yield return null;
            }
            
            worker.CharacterController.SetCurrentPosition(TeleportationPoint.position);

            while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
            {
                yield return null;
            }
            
            worker.ToDefaultState();
            Destroy(teleportFrom);
            Destroy(teleportTo);
        }
    }
}
