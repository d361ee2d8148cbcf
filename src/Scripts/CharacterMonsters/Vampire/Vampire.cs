/*
 * Variant of Wolf that infects the first visible worker that can be infected, then holds a bite
 * cooldown that the death animation listener clears. CatchWorker runs a coroutine that removes
 * mouse interaction, parks the vampire in EmptyState, flies to the infected worker, carries it to
 * a goblin base and destroys itself. As a subclass it uses Wolf's static target registry.
 */
using System.Collections;
using UnityEngine;

namespace game
{
    public class Vampire : Wolf
    {
        [SerializeField]
        private GameObject bag;

        public UnityEngine.Events.UnityEvent OnWorkerCatched = new UnityEngine.Events.UnityEvent();

        private System.Type currntType;

        /// <summary>
        /// Blocks biting in Update. It is set after a bite or a worker arrival and cleared when the
        /// death animation finishes.
        /// </summary>
        public bool IsBiteCooldown = false;
        
        private void Start()
        {
            Config.OnDeathAnimationFinished.AddListener(() =>
            {
                IsBiteCooldown = false;
            });
        }

        public override void GoToMainState()
        {
            StateMachine.SetState(new VampireBehaviourState(this));
        }

        public void SetEmptyState()
        {
            StateMachine.SetState(new EmptyState());
        }
        
        protected override void Update() 
        {
            currntType = StateMachine.CurrentState.GetType();
            // EmptyState is used while carrying a worker, so Update does nothing during the carry.
            if (currntType == typeof(EmptyState) || currntType == typeof(EnemyFightState))
            {
                return;
            }
            
            if (IsBiteCooldown)
            {
                return;
            }
            
            var worker = GetVisibleWorkersWithInterface<IInfect>().Find(w => ((IInfect)w).CanBeInfected);
            if (worker != null)
            {
                // Infection goes through the Worker component; then the bite animation plays, the
                // cooldown starts and movement stops.
                worker.GetGameObject().GetComponent<Worker>().InfectMe();
                CharacterController.Animator.Play("attack");
                EnableBiteCooldown();
                CharacterController.StopMoving();
            }
            // Runs whenever Update gets past the state and cooldown checks, whether or not a bite
            // happened.
            ScareWorkers();
        }
        
        public void EnableBiteCooldown()
        {
            IsBiteCooldown = true;
        }
        public override void OnWorkerArrived(IWorker hero)
        {
            base.OnWorkerArrived(hero);
            EnableBiteCooldown();
        }

        public void CatchWorker(Worker infectedWorker, GoblinBase goblinBase)
        {
            StartCoroutine(CatchingRoutine(infectedWorker, goblinBase));
        }

        private IEnumerator CatchingRoutine(Worker infectedWorker, GoblinBase goblinBase)
        {
            // Every mouse interaction listener is removed before the carry starts.
            MouseEvents.OnMouseLeftDownInteraction.RemoveAllListeners();
            MouseEvents.OnMouseEnterInteraction.RemoveAllListeners();
            MouseEvents.OnMouseExitInteraction.RemoveAllListeners();

            yield return null;
            SetEmptyState();

            // The infected worker waits idle to be picked up, and the bag stays hidden until the
            // pickup.
            infectedWorker.StateMachine.SetState(new WaitForWampireState());
            infectedWorker.CharacterController.Animator.Play("idle");
            bag.SetActive(false);

            yield return CharacterController.FlyToPoint(infectedWorker.transform.position);
            bag.SetActive(true);
            infectedWorker.StateMachine.SetState(new CapturedByGoblinState(infectedWorker, goblinBase));

            // The worker model is hidden while carried and shown again at the base.
            infectedWorker.CharacterController.Animator.gameObject.SetActive(false);

            yield return CharacterController.FlyToPoint(goblinBase.transform.position);
            goblinBase.AddCapturedWorker(infectedWorker);

            infectedWorker.transform.position = goblinBase.transform.position;
            infectedWorker.CharacterController.Animator.gameObject.SetActive(true);

            // The vampire removes itself once the worker has been delivered.
            Destroy(gameObject);
        }
    }
}
