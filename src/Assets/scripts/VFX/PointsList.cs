/*
 * Component holding a list of Vector3 points set in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

public class PointsList : MonoBehaviour
{

    [SerializeField]
    public List<Vector3> Points;



}
