/*
 * Runtime state of one stage: its poses, target sprites and completed card sprites.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DancingBattleStageRuntimeData
{
    public List<Pose> StagePoses;
    public List<Sprite> DancingTargetSprites;
    public List<Sprite> CompletedDancingCards = new List<Sprite>();
}
