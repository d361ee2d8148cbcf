/*
 * Serializable settings for the dancing battle: game duration, points per stage, card spacing and
 * card fly speed, plus a list of stages that each hold a pose pool, round length and conveyor
 * speed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
class DancingBattleGameSettings
{
    [SerializeField] public float GameDuration;
    [SerializeField] public int PointsPerStage;
    [SerializeField] public float DistanceBetweenCards;
    [SerializeField] public List<DancingBattleGameStage> Stages;
    [SerializeField, Tooltip("Скорость с которй карта полетит с конвеера в список")]public float CardsToTargetSpeed;
}

[Serializable]
public class DancingBattleGameStage
{
    [SerializeField] public List<Pose> PosesPool;
    [SerializeField] public int RoundLenth;
    [SerializeField] public float CardsConveyourSpeed;
    public DancingBattleStageRuntimeData RuntimeData { get; set; }
    /// <summary>
    /// True only when the completed cards equal the target sprites in the same order and count;
    /// RuntimeData must be assigned first.
    /// </summary>
    public bool StageCompleted => RuntimeData.DancingTargetSprites.SequenceEqual(RuntimeData.CompletedDancingCards);
}
