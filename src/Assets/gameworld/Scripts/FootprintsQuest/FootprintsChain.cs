/*
 * Reveals or highlights its child footprints in hierarchy order, one every timeBetweenFootprints
 * seconds, with each pass running as its own coroutine. The footprints are gathered once in Start,
 * from the children active at that moment.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FootprintsChain : MonoBehaviour
{
    [SerializeField] 
    private float timeBetweenFootprints = 0.3f;
    
    List<Footprint> footprints = new List<Footprint>();
    
    void Start()
    {
        footprints = GetComponentsInChildren<Footprint>().ToList();
    }

    public void ShowFootprintsChain() =>
        StartCoroutine(ShowFootprintsChainRoutine());

    public void HighlightFootprintsChain() =>
        StartCoroutine(HighlightFootprintsChainRoutine());

    IEnumerator ShowFootprintsChainRoutine()
    {
        foreach (var footprint in footprints)
        {
            footprint.ShowFootprint();
            
            // The pause follows every footprint, so a chain of 5 footprints at 0.3 s takes 1.5 s.
            yield return new WaitForSeconds(timeBetweenFootprints);
        }
        yield return null;
    }

    IEnumerator HighlightFootprintsChainRoutine()
    {
        foreach (var footprint in footprints)
        {
            footprint.HighlightFootprint();
            
            yield return new WaitForSeconds(timeBetweenFootprints);
        }
        yield return null;
    }
}
