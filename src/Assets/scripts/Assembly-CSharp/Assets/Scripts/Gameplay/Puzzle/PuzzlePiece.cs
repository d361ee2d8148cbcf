/*
 * Makes a collectable puzzle piece for the current level. Clicking it stores a per-level profile
 * flag, plays the collect animation and then hides the object. On later loads the stored flag
 * hides it already in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using Extension;
using Interactable;
using UnityEngine;

namespace game {
    public class PuzzlePiece : MonoBehaviour {
        private float _animationTime = 1.0f;
        private string _puzzlePieceKey;

        private Animator _animator;
        private InteractionController _interactionController;


        private void Awake() {
            _animator = GetComponent<Animator>();
            _interactionController = GetComponent<InteractionController>();
            _interactionController.OnMouseLeftDownInteraction.AddListener(OnMouseLeftDown);
            // The key is the UI prefix plus the level number, so each level has one puzzle-piece
            // flag.
            _puzzlePieceKey = $"{PuzzlePieceUI.PuzzlePiecePrefix}{GameController.Instance.CurrentLevelNumber}";
            if (GameController.Instance.Profile.HasFlag(_puzzlePieceKey)) {
                gameObject.SetActive(false);
            }
        }

        void OnMouseLeftDown() {
            // Interaction is disabled first so repeat clicks cannot restart collection during the
            // animation.
            _interactionController.IsInteractionDisabled = true;
            StartCoroutine(CollectCoroutine());
        }

        private IEnumerator CollectCoroutine() {
            // The flag is saved before the animation, so the piece counts as collected even if the
            // wait never completes.
            GameController.Instance.Profile.SetFlag(_puzzlePieceKey);
            _animator.SetTrigger("Collect");
            yield return new WaitForSeconds(_animationTime);
            gameObject.SetActive(false);
        }
    }
}
