/*
 * Marks a route along a PathCreator path by spawning road-point prefabs every spacing units under
 * RoadPointsHolder, which ClearRoadPoints empties. ShowToPoint fills everything from the path
 * start at once. ShowFromPointToPoint spawns points one at a time.
 */
using System.Collections;
using PathCreation;
using UnityEngine;
using UnityEngine.Serialization;

public class MapRoad : MonoBehaviour
{
    public float spacing = 3;

    public PathCreator PathCreator;

    public GameObject RoadPointPrefab;
    public GameObject RoadPointsHolder;


    public void ShowToPoint(Vector2 pos)
    {
        var path = PathCreator.path;
        var dist = path.GetClosestDistanceAlongPath(pos);
        var dst = 0f;

        while (dst < dist)
        {
            var targetPos = path.GetPointAtDistance(dst);
            Instantiate(RoadPointPrefab, targetPos,
                Quaternion.identity, RoadPointsHolder.transform);
            dst += spacing;
        }
    }

    public IEnumerator ShowFromPointToPoint(Vector2 pos1, Vector2 pos2, float time = 2f)
    {
        var path = PathCreator.path;
        // Starts one spacing past pos1, so no point lands on pos1 itself.
        var dst = path.GetClosestDistanceAlongPath(pos1) + spacing;
        var length2 = path.GetClosestDistanceAlongPath(pos2);
        var iterations = (length2 - dst) / spacing;
        // E.g. distances 10 and 40 with spacing 3 give a start of 13, 9 points, and a wait of 2/9
        // s between them.
        var timeStep = time / iterations;
        while (dst < length2)
        {
            var targetPos = path.GetPointAtDistance(dst);
            Instantiate(RoadPointPrefab, targetPos,
                Quaternion.identity, RoadPointsHolder.transform);
            dst += spacing;
            yield return new WaitForSeconds(timeStep);
        }
    }

    public void ClearRoadPoints()
    {
        for (var i = RoadPointsHolder.transform.childCount - 1; i >= 0; --i)
        {
            Destroy(RoadPointsHolder.transform.GetChild(i).gameObject);
        }
    }
}
