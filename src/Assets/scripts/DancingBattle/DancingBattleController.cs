/*
 * Runs the dancing card minigame. Cards move along a conveyor, and the player clicks them to fill
 * a row of target slots in the order of each stage's pose sequence. Start prepares per-stage
 * runtime data, then one coroutine plays the stages in turn until they run out or the shared game
 * timer expires, and then shows the results. FlyingCard calls back into GetCurrentTargetCard,
 * BlockCardUsing and TryAddCardToDanceSequence. Those calls share two indexes: slots claimed by
 * clicked cards and slots matched by landed cards. ClearCurrentDanceSequence resets both indexes
 * together.
 */
using CardGame;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using game;
using DG.Tweening;
using UnityEngine.UI;

public class DancingBattleController : MonoBehaviour
{
    [SerializeField] private DancingBattleGameSettings settings;

    [Header("MUSIC")]
    public string MusicClipName = "random";
    public AudioClip CardSfx;
    public AudioClip DanceSuccessSfx;
    public AudioClip DanceFailureSfx;

    [SerializeField] private List<Image> targetCardsUImages;
    [SerializeField] private TextMeshProUGUI RoundNumberText;
    [SerializeField] private Transform cardStartFlyingTransform;
    [SerializeField] private Transform cardEndFlyingTransform;
    [SerializeField] private FlyingCard flyingCardPrefab;
    [SerializeField] private MinigameResult resultPanel;
    [SerializeField] private Image timerImage;
    [SerializeField] private InGameDialog inGameDialog;
    [SerializeField] private Panel helpPanel;

    /// <summary>
    /// Cards currently tweening toward a slot. FlyingCard adds a card on click and removes it when
    /// it lands.
    /// </summary>
    public List<FlyingCard> FlyingToTargetCards;
    /// <summary>
    /// Set briefly after each click and during sequence resets. FlyingCard ignores clicks while it
    /// is set.
    /// </summary>
    public bool IsBlockCardUsing;

    private DancingBattleGameStage CurrentStage => settings.Stages[currentStageIndex];
    private FlyingCard currentCardToHandle;

    private int currentStageIndex;
    /// <summary>
    /// Number of target slots already claimed by clicked cards. It can run ahead of
    /// currentCardHandleIndex while cards are still in flight.
    /// </summary>
    private int currentCardFlyIndex;
    /// <summary>
    /// Index of the next slot that a landing card must match.
    /// </summary>
    private int currentCardHandleIndex;
    private bool firstCard = true;
    private GameController gameController;

    /// <summary>
    /// Total time spent in stage loops. It drives both the timer bar and the end of the game across
    /// all stages.
    /// </summary>
    private float passedGameTime;

    private void Start()
    {
        Init();
        StartCoroutine(GameCycleRoutine());
    }

    private void Init()
    {
        RoundNumberText.text = "0";
        currentStageIndex = 0;
        currentCardFlyIndex = 0;
        gameController = GameController.Instance;

        foreach (var stage in settings.Stages)
        {
            // Each stage gets a fresh RoundLenth-long pose sequence. The inactive sprites of those
            // poses become the targets that clicked cards are compared against.
            var poses = stage.PosesPool.SelectRandomNonDistinct(stage.RoundLenth);
            var tmpTargetSprites = new List<Sprite>();
            poses.ForEach(p => tmpTargetSprites.Add(p.inactiveSprite));

            stage.RuntimeData = new DancingBattleStageRuntimeData()
            {
                StagePoses = poses,
                DancingTargetSprites = tmpTargetSprites
            };
        }

        gameController.GetSoundManager().StartMusicClip(MusicClipName);
    }

    private IEnumerator GameCycleRoutine()
    {
        inGameDialog.StartInGameDialog();
        // Waits while the game is paused, for example while the dialog started above holds
        // timeScale at zero.
        while (Time.timeScale.Equals(0))
        {
            yield return null;
        }
        string helpPanelFlagID = "dancingbattle-firsttime-tutorial";
        if (!gameController.Profile.HasFlag(helpPanelFlagID))
        {
            // The flag is set before the panel opens, so each profile sees the tutorial only once.
            gameController.Profile.SetFlag(helpPanelFlagID);
            helpPanel.Open();
            while (helpPanel.IsCurrent)
            {
                yield return null;
            }
        }

        var stages = settings.Stages;
        // Stops when every stage has been played or the time budget is used up. A stage coroutine
        // that returns early on timeout ends the game here.
        while (currentStageIndex < stages.Count && passedGameTime < settings.GameDuration)
        {
            yield return DancingBatleGameStageCoroutine();
        }

        yield return FinishGameCoroutine();

        yield return null;
    }

    private IEnumerator DancingBatleGameStageCoroutine()
    {
        SetDanceUI();

        FlyingCard currentCard = null;

        // One iteration per frame. A new card is spawned once the previous one has moved
        // DistanceBetweenCards away from the start point.
        while (!CurrentStage.StageCompleted)
        {
            passedGameTime += Time.deltaTime;

            if (currentCard == null)
            {
                currentCard = Instantiate(flyingCardPrefab, cardStartFlyingTransform.parent, false);
                currentCard.Init(this,
                    cardStartFlyingTransform,
                    cardEndFlyingTransform,
                    CurrentStage.CardsConveyourSpeed,
                    settings.CardsToTargetSpeed);
                currentCard.DancerImage.sprite = CurrentStage.PosesPool.SelectRandom().inactiveSprite;

                // A destroyed card compares equal to null on the next frame, so the following
                // iteration spawns a replacement.
                if (currentCard.transform.position.x < 2)
                {
                    Destroy(currentCard.gameObject);
                }

                if (firstCard)
                {
                    Destroy(currentCard.gameObject);
                    firstCard = false;
                }
            }

            if (Vector3.Distance(currentCard.transform.position, cardStartFlyingTransform.position) >= settings.DistanceBetweenCards)
            {
                currentCard = null;
            }

            // Drains the timer bar linearly. With GameDuration 60 and 30 seconds passed, the fill
            // is 1 - 30/60 = 0.5.
            timerImage.fillAmount = 1 - passedGameTime / settings.GameDuration;

            if (passedGameTime >= settings.GameDuration)
            {
                yield break;
            }

            yield return null;
        }

        yield return DancingGameStateFinishedCoroutine();
    }

    private IEnumerator DancingGameStateFinishedCoroutine()
    {
        // Passing true keeps CompletedDancingCards, so the finished stage still counts as
        // completed in the results.
        ClearCurrentDanceSequence(true);
        ClearAllFlyingCards();

        if (currentStageIndex == settings.Stages.Count - 1)
        {
            currentStageIndex++;
        }
        else
        {
            currentStageIndex++;
        }

        yield return null;
    }

    private void ClearAllFlyingCards()
    {
        // Finds every conveyor card under the shared parent. DOKill runs before Destroy so the
        // tweens do not keep driving destroyed objects.
        var cards = cardStartFlyingTransform.parent.GetComponentsInChildren<FlyingCard>();
        foreach (var card in cards)
        {
            card.transform.DOKill();
            Destroy(card.gameObject);
        }
    }

    private void SetDanceUI()
    {
        for (var i = 0; i < targetCardsUImages.Count; i++)
        {
            var data = CurrentStage.RuntimeData;

            // Shows one slot per target sprite and hides the parent of any extra slot. For
            // example, 3 targets with 5 images leaves slots 3 and 4 hidden.
            if (i < data.DancingTargetSprites.Count)
            {
                targetCardsUImages[i].transform.parent.gameObject.SetActive(true);
                targetCardsUImages[i].sprite = data.DancingTargetSprites[i];
            }
            else
            {
                targetCardsUImages[i].transform.parent.gameObject.SetActive(false);
            }
        }
    }

    private IEnumerator FinishGameCoroutine()
    {
        foreach (var card in FlyingToTargetCards)
        {
            card.gameObject.SetActive(false);
        }

        // The only caller, and it always reports a win.
        yield return ShowResults(true);
    }

    private IEnumerator ShowResults(bool win)
    {
        if (win)
        {
            CommonIncludes.GetChildGameObject(gameObject, "fireworks").SetActive(true);
        }

        yield return new WaitForSeconds(1.5f);

        // Counter1 and Score both come from the number of completed stages, and LevelTime is the
        // accumulated stage time.
        var gData = new MinigameGameData()
        {
            Score = CalcScore(),
            LevelTime = passedGameTime,
            Medal = CalcMedal(),
            Counter1 = settings.Stages.Count(s => s.StageCompleted),
            Win = win,
            Type = MINIGAME_TYPE.MG_DANCING_BATTLE
        };

        resultPanel.Show(gData);
    }

    private int CalcMedal()
    {
        int overallStagesCount = settings.Stages.Count;
        int completedStagesCount = settings.Stages.Count(s => s.StageCompleted);

        // With 5 stages: all 5 completed gives 3, 3 or 4 completed gives 2 (fewer than 3 missed),
        // and 2 or fewer gives 1. With no stages at all, 0 equals 0, which also gives 3.
        if (overallStagesCount == completedStagesCount) 
        {
            return 3;
        }
        if (overallStagesCount - completedStagesCount < 3)
        {
            return 2;
        }
        
        return 1;
    }

    private int CalcScore()
    {
        // For example, 4 completed stages with PointsPerStage 100 gives 400.
        return settings.Stages.Count(s => s.StageCompleted) * settings.PointsPerStage;
    }

    public void BlockCardUsing(float time = 0f)
    {
        StartCoroutine(EnableCardBlocker(time));
    }

    private IEnumerator EnableCardBlocker(float time)
    {
        IsBlockCardUsing = true;

        var latch = true;

        // The loop body runs only once. The flag stays set for one frame when time is zero,
        // otherwise for time seconds.
        while (latch)
        {
            latch = false;

            if (time == 0f)
            {
                yield return null;
            }
            else
            {
                yield return new WaitForSeconds(time);
            }
        }

        IsBlockCardUsing = false;
    }

    internal void TryAddCardToDanceSequence(FlyingCard flyingCard)
    {
        // A landed card matches only if its sprite equals the sprite still shown in the next
        // unmatched slot. A match swaps in the pose's active sprite, so that slot will not match
        // again.
        if (targetCardsUImages[currentCardHandleIndex].sprite == flyingCard.DancerImage.sprite)
        {
            CurrentStage.RuntimeData.CompletedDancingCards.Add(flyingCard.DancerImage.sprite);
            targetCardsUImages[currentCardHandleIndex].sprite = CurrentStage.RuntimeData.StagePoses[currentCardHandleIndex].activeSprite;
            currentCardHandleIndex++;
        }
        else
        {
            // Any wrong card resets the whole sequence, including the cards already matched.
            ClearCurrentDanceSequence();
        }
    }

    private void ClearCurrentDanceSequence(bool keepCompletedCards = false)
    {
        // Blocks clicks while in-flight cards are killed and destroyed, so no new card can claim a
        // slot mid-reset.
        IsBlockCardUsing = true;

        for (int i = 0; i < FlyingToTargetCards.Count; i++)
        {
            FlyingToTargetCards[i].transform.DOKill();
            Destroy(FlyingToTargetCards[i].gameObject);
        }
        FlyingToTargetCards.Clear();

        for (int i = 0; i < targetCardsUImages.Count; i++)
        {
            // Guards slots beyond the stage's pose count, since those are hidden by SetDanceUI.
            if (CurrentStage.RuntimeData.StagePoses.Count > i)
            {
                targetCardsUImages[i].sprite = CurrentStage.RuntimeData.StagePoses[i].inactiveSprite;
            }
        }

        foreach (var image in targetCardsUImages)
        {
            image.color = Color.white;
        }

        if (!keepCompletedCards)
        {
            CurrentStage.RuntimeData.CompletedDancingCards.Clear();
        }

        // Both indexes restart at zero, so the next click targets the first slot again.
        currentCardFlyIndex = 0;
        currentCardHandleIndex = 0;

        IsBlockCardUsing = false;
    }

    internal Transform GetCurrentTargetCard()
    {
        if (IsBlockCardUsing)
        {
            return null;
        }

        // Returns null once every slot has been claimed. For example, with 4 images and 4 slots
        // already claimed, 4 < 5 holds.
        if (targetCardsUImages.Count < currentCardFlyIndex + 1)
        {
            return null;
        }

        // Claiming the slot here, before the card lands, lets several cards fly to successive
        // slots at once.
        currentCardFlyIndex++;

        return targetCardsUImages[currentCardFlyIndex - 1].transform;
    }
}
