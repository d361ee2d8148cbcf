/*
 * A clickable card moves at constant speed along the conveyor and is destroyed when it reaches the
 * end. When clicked, it asks the controller for the next free target slot, leaves the conveyor and
 * flies to that slot. On arrival it reports itself to the controller for matching and destroys
 * itself.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FlyingCard : MonoBehaviour
{
    [SerializeField] public Image DancerImage;
    [SerializeField] private Image cardImage;

    private float flyingSpeed;
    private float flyingToTargetCardSpeed;
    private DancingBattleController dancingBattleController;

    public void Init(DancingBattleController dancingController,
                     Transform startFlyingPosition,
                     Transform endFlyingPosition,
                     float speedOnConveyour,
                     float speedToTargetCard)
    {
        flyingSpeed = speedOnConveyour;
        flyingToTargetCardSpeed = speedToTargetCard;
        dancingBattleController = dancingController;
        
        transform.SetParent(startFlyingPosition.parent, false);
        transform.position = startFlyingPosition.position;
        // SetSpeedBased makes flyingSpeed units per second, so the travel time depends on the
        // distance between the two points.
        transform.DOMove(endFlyingPosition.position, flyingSpeed)
                .SetSpeedBased()
                .SetEase(Ease.Linear)
                .OnComplete(()=> Destroy(gameObject));
    }

    private void OnMouseDown()
    {
        if (dancingBattleController.IsBlockCardUsing)
        {
            return;
        }

        var targetCard = dancingBattleController.GetCurrentTargetCard();
        
        if (targetCard == null)
        {
            return;
        }

        // Disabling the collider stops the card from being clicked again while it flies.
        GetComponent<BoxCollider2D>().enabled = false;

        // Stops the conveyor tween, so its OnComplete destroy does not fire mid-flight.
        transform.DOKill();
        transform.parent = targetCard.parent;
        dancingBattleController.FlyingToTargetCards.Add(this);
        dancingBattleController.BlockCardUsing(0.2f);

        // Without SetSpeedBased, flyingToTargetCardSpeed is used as the tween's duration in
        // seconds.
        transform.DOMove(targetCard.position, flyingToTargetCardSpeed)
            .OnComplete(() =>
            {
                dancingBattleController.FlyingToTargetCards.Remove(this);
                dancingBattleController.TryAddCardToDanceSequence(this);
                Destroy(gameObject);
            });
    }
}
