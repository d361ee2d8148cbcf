/*
 * Starts the footprint chain holders found under this object, one holder at a time, either in
 * child order or at random among the holders not yet active. When a holder reports that all its
 * chains are done, its listener starts the next inactive holder, so one ActivateNewChain call can
 * run through every holder. allChains is filled in Start, so a call before Start finds nothing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class FootprintHoldersActivator : MonoBehaviour
{
    [SerializeField]
    private bool randomActivationOrder = false;
    
    List<FootprintsChainsHolder> allChains = new List<FootprintsChainsHolder>();
    void Start()
    {
        allChains = GetComponentsInChildren<FootprintsChainsHolder>().ToList();
    }

    public void ActivateNewChain()
    {
        if(randomActivationOrder)
        {
            ActivateRandomChain();
            return;
        }
        ActivateNextChainByOrder();
    }

    void ActivateNextChainByOrder()
    {
        foreach (var chainsHolder in allChains)
        {
            if (!chainsHolder.IsActive)
            {
                chainsHolder.ActivateNextChain();
                // Holders stay active once started, so the next pass skips them, and a listener is
                // added on each activation.
                chainsHolder.OnAllChainsDone.AddListener(ActivateNextChainByOrder);
                break;
            }
        }
    }

    void ActivateRandomChain()
    {
        var notActiveChains = new List<FootprintsChainsHolder>();
        foreach (var chainsHolder in allChains)
        {
            if (!chainsHolder.IsActive)
            {
                notActiveChains.Add(chainsHolder);
            }
        }

        if (notActiveChains.Count > 0)
        {
            var randomIndex = UnityEngine.Random.Range(0, notActiveChains.Count);
            notActiveChains[randomIndex].ActivateNextChain();
            notActiveChains[randomIndex].OnAllChainsDone.AddListener(ActivateRandomChain);
        }
    }
}
