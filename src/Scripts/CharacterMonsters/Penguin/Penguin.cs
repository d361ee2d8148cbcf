/*
 * A penguin enemy whose main state is PenguinBehaviorState. Its child "radar_image" sprite is
 * sized to the attack radius and shown only while the mouse hovers.
 */
using UnityEngine;

namespace game
{
    public class Penguin : CEnemy
    {
        private SpriteRenderer _radarImage;
        public float SearchTimeout = 0.1f;
        public float AttackRadius = 2.5f;
        public float AttackAnimationAttackMark = 0.5f;

        public override void GoToMainState()
        {
            StateMachine.SetState(new PenguinBehaviorState(this));
        }

        protected override void Init()
        {
            base.Init();
            // Calling OnValidate here sizes the radar at runtime too. MouseExit then hides it
            // until the first hover.
            OnValidate();
            MouseExit();
            MouseEvents.OnMouseEnterInteraction.AddListener(MouseEnter);
            MouseEvents.OnMouseExitInteraction.AddListener(MouseExit);
        }

        private void OnValidate()
        {
            _radarImage = transform.Find("radar_image").gameObject.GetComponent<SpriteRenderer>();

            if (_radarImage.sprite == null)
                return;

            // The scale makes the sprite span a diameter of 2 × AttackRadius. For example, a
            // radius of 2.5 on a 1-unit-wide sprite gives an x scale of 5.
            _radarImage.transform.localScale = new Vector3(2 * AttackRadius / _radarImage.sprite.bounds.size.x,
                2 * AttackRadius / _radarImage.sprite.bounds.size.y, 1);
        }

        private void MouseEnter()
        {
            _radarImage.gameObject.SetActive(true);
        }

        private void MouseExit()
        {
            _radarImage.gameObject.SetActive(false);
        }
    }
}
