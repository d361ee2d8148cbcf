/*
 * Every frame, scares workers of type E_WORKER standing within ZoneRadius of the border's
 * position, or of this object's position when there is no border. It raises OnScaredTrigger once
 * for each worker scared. With IsEnt set, a worker qualifies only when it is in WorkingState and
 * its current target has an InteractableObject tagged "tree". The border is scaled to the zone
 * size and shown only while the mouse is over the parent interaction.
 */
using UnityEngine;
using UnityEngine.Events;

namespace game
{
    public class ScareZoneSpell : MonoBehaviour
    {
        public bool IsEnt;

        public float ZoneRadius = .5f;
        
        public SpriteRenderer BorderRenderer;

        public UnityEvent OnScaredTrigger;

        private CUnitController _uc;

        /// <summary>
        /// Keeps the border scaled to ZoneRadius while editing. It is skipped when no sprite is
        /// assigned, because the scale divides by the sprite's size.
        /// </summary>
        private void OnValidate()
        {
            if (BorderRenderer?.sprite == null) return;
            BorderRenderer.transform.localScale =
                new Vector3(2 * ZoneRadius / BorderRenderer.sprite.bounds.size.x,
                    2 * ZoneRadius / BorderRenderer.sprite.bounds.size.y, 1f);
        }

        private void Awake()
        {
            _uc = CLevelController.Instance.GetUnitController();
            if (BorderRenderer != null)
            {
                BorderRenderer.transform.localScale = new Vector3(2 * ZoneRadius / BorderRenderer.sprite.bounds.size.x,
                    2 * ZoneRadius / BorderRenderer.sprite.bounds.size.y, 1f);
                // Hidden until the mouse is over it; the enter and exit listeners below turn it on
                // and off.
                BorderRenderer.enabled = false;
                var events = GetComponentInParent<Interactable.IMouseEvents>();
                    events.OnMouseEnterInteraction.AddListener(
                        () =>
                        {
                            BorderRenderer.enabled = true;
                        });
                events.OnMouseExitInteraction.AddListener(
                    () =>
                    {
                        BorderRenderer.enabled = false;
                    });
            }
        }

        // Update is called once per frame
        void Update()
        {
            _uc.GetWorkersInZone((BorderRenderer != null ? BorderRenderer.transform : transform).position, ZoneRadius, E_PEOPLE_TYPE.E_WORKER)
                .ForEach(worker =>
                {
                    if (IsEnt)
                    {
                        if (worker.CurrentTarget == null) return;
                        if (worker.CurrentTarget.gameObject.GetComponent<Interactable.InteractableObject>()?.Tag != "tree" ||
                            worker.StateMachine.CurrentState.GetType() != typeof(WorkingState)) return;
                    }
                    // Workers that do not implement IScare, or whose CanBeScared is false, are
                    // skipped, and no event is raised for them.
                    if (worker is IScare && ((IScare) worker).CanBeScared)
                    {
                        ((IScare) worker).ScareMe();
                        OnScaredTrigger.Invoke();
                    }
                });
        }
    }
}
