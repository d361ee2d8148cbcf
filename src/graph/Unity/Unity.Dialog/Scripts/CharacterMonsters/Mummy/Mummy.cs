/*
 * Mummy enemy that picks the nearest free, reachable YankeeBuilding as its target. The claim goes
 * into a registry shared by all mummies, so each building has at most one mummy.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace game
{
    public class Mummy : CEnemy
    {
        public string IntercatableObjectName = "mummy_interface";

        public override void GoToMainState()
        {
            StateMachine.SetState(new MummyBehaviorState(this));
        }

        public YankeeBuilding SetBuildingTarget()
        {
            var waypoints = CWaypoints.Instance;
            // Buildings are sorted by the waypoint count of the path from the current road point
            // to each drop point, so the shortest route comes first.
            var targets = FindObjectsOfType<YankeeBuilding>().ToList().OrderBy(building =>
                    waypoints.GetPath(CharacterController.CurrentRoadPoint, building.ResourcesDropPoint.Point).Count).ToList()
                ;

            YankeeBuilding chosenTarget = null;
            foreach (var target in targets)
            {
                // Skips disabled or blocked buildings, already claimed ones, and those whose route
                // has a dangerous point. Returns null if none is left.
                if (target.enabled && !target.IsBlocked && !BuildingTargetToEnemyDict.ContainsKey(target) &&
                    CWaypoints.Instance.GetRoadDangerousPoint(CharacterController.CurrentRoadPoint, target.ResourcesDropPoint.Point) ==
                    null)
                {
                    chosenTarget = target;
                    break;
                }
            }

            if (chosenTarget != null)
                BuildingTargetToEnemyDict[chosenTarget] = this;

            return chosenTarget;
        }

        private static readonly Dictionary<YankeeBuilding, CEnemy> BuildingTargetToEnemyDict =
            new Dictionary<YankeeBuilding, CEnemy>();

        public void ReleaseBuildingTarget(YankeeBuilding target)
        {
            if (target == null)
                return;

            // Releases only a claim held by this mummy; a null target is ignored.
            if (BuildingTargetToEnemyDict.ContainsKey(target) && BuildingTargetToEnemyDict[target] == this)
                BuildingTargetToEnemyDict.Remove(target);
        }

        private void OnDestroy()
        {
            // On destroy, drops the first claim held by this mummy.
            if (!BuildingTargetToEnemyDict.ContainsValue(this))
                return;

            var pair = BuildingTargetToEnemyDict.FirstOrDefault(pair => pair.Value == this);
            BuildingTargetToEnemyDict.Remove(pair.Key);
        }
    }
}
