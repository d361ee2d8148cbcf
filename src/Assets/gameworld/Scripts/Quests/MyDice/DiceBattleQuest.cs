/*
 * Plays a dice roll against an enemy. After animationDelay, interaction is disabled and the player
 * dice roll, then after animationTime the enemy dice roll, each die adding its face value to a
 * total. A higher player total wins. Once deadlineCount has run down and the player total exceeds
 * 2, enemy dice are rerolled until they lose. A loss flashes the enemy highlights and re-enables
 * interaction, while a win flashes the player highlights and leaves interaction disabled.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Interactable;
using UnityEngine;
using UnityEngine.Events;

public class DiceBattleQuest : MonoBehaviour
{
    [SerializeField]
    List<SpriteChanger> playerDices = new List<SpriteChanger>();
    [SerializeField]
    List<SpriteChanger> enemyDices = new List<SpriteChanger>();
    
    [SerializeField]
    List<SpriteRenderer> playerHighlights = new List<SpriteRenderer>();
    [SerializeField]
    List<SpriteRenderer> enemyHighlights = new List<SpriteRenderer>();

    [SerializeField]
    int deadlineCount;
    [SerializeField]
    float animationTime;
    [SerializeField]
    float animationDelay;
    
    public UnityEvent OnPlayerWins = new UnityEvent();
    
    InteractionController interactionController;
    
    void Start()
    {
        interactionController = GetComponent<InteractionController>();
    }

    public void Roll() => StartCoroutine(RollDices());

    IEnumerator RollDices()
    {
        yield return new WaitForSeconds(animationDelay);
        
        // Blocks further rolls while this one runs; only a loss turns interaction back on.
        interactionController.IsInteractionDisabled = true;

        var playerCount = 0;
        int roll = 0;
        playerDices.ForEach(d =>
                            {
                                // Random.Range with ints excludes the upper bound, so roll is 0 to
                                // 5: it selects the sprite, and roll + 1 is the face value 1 to 6.
                                roll = Random.Range(0, 6);
                                d.SetSprite(roll);
                                playerCount += roll + 1;
                            });
        
        var enemyCount = 0;
        
        yield return new WaitForSeconds(animationTime);
        
        roll = 0;
        enemyDices.ForEach(d =>
        {
            roll = Random.Range(0, 6);
            d.SetSprite(roll);
            enemyCount += roll + 1;
        });

        if (playerCount > enemyCount)
        {
            OnPlayerWins.Invoke();
            StartCoroutine(HighlihgtEffect(true));
        }
        else if (deadlineCount <= 0 && playerCount > 2)
        {
            // For the forced win, enemy totals are rerolled until one falls below playerCount.
            // With two enemy dice the minimum total is 2, so any player total above 2 can be
            // beaten.
            while (playerCount <= enemyCount)
            {
                var tmpEnemyCount = 0;
                enemyDices.ForEach(d =>
                {
                    roll = Random.Range(0, 6);
                    d.SetSprite(roll);
                    tmpEnemyCount += roll + 1;
                });

                enemyCount = tmpEnemyCount;
            }

            OnPlayerWins.Invoke();
            StartCoroutine(HighlihgtEffect(true));
        }
        else
        {
            StartCoroutine(HighlihgtEffect(false));
            interactionController.IsInteractionDisabled = false;
        }
        
        // Counts down on every roll. With deadlineCount 2, two lost rolls bring it to 0, so the
        // third roll qualifies for the forced win.
        deadlineCount--;
    }

    IEnumerator HighlihgtEffect(bool isPlayerWins)
    {
        yield return new WaitForSeconds(1);

        var fadeTime = 0.35f;
        if (isPlayerWins)
        {
            playerHighlights.ForEach(h =>
                                     {
                                         // Fades each highlight in over 0.35 s, holds it for 2 s,
                                         // then fades it out. The sequences play on their own, so
                                         // the coroutine does not wait for them.
                                         var destroySequence = DOTween.Sequence()
                                                                      .Append(h.DOFade(1f, fadeTime))
                                                                      .AppendInterval(2f)
                                                                      .Append(h.DOFade(0, fadeTime));
                                     });
        }
        else
        {
            enemyHighlights.ForEach(h =>
                                    {
                                        var destroySequence = DOTween.Sequence()
                                                                     .Append(h.DOFade(1f, fadeTime))
                                                                     .AppendInterval(2f)
                                                                     .Append(h.DOFade(0, fadeTime));
                                    });
        }

        yield return null;
    }
}
