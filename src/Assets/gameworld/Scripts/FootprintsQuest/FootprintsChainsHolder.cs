/*
 * Holds a sequence of footprint chains, all hidden in Start after every footprint receives this
 * holder's sprites. Each ActivateNextChain call turns on the first hidden chain and shows it after
 * activationDelay. When that chain's StateController reports all states finished, the next chain
 * is activated, and once no chain is hidden OnAllChainsDone fires. IsActive becomes true on the
 * first call and is never reset.
 */
using System.Collections.Generic;
using System.Linq;
using game;
using Interactable;
using UnityEngine;
using UnityEngine.Events;

public class FootprintsChainsHolder : MonoBehaviour
{
    [SerializeField]
    private float activationDelay = 0.1f;
    [SerializeField]
    private bool isActiveOnStart;
    [HideInInspector]
    public bool IsActive { get; private set; }
    [SerializeField]
    private Sprite inactiveSprite;
    [SerializeField]
    private Sprite activeSprite;

    public UnityEvent OnAllChainsDone = new UnityEvent();

    List<FootprintsChain> footprintsChains;
    
    void Start()
    {
        // This must run before the chains are hidden, because this GetComponentsInChildren call
        // skips inactive objects.
        SetActualFootprints();

        footprintsChains = GetComponentsInChildren<FootprintsChain>(true).ToList();
        DeactivateChains();
        
        if(isActiveOnStart)
            ActivateNextChain();
    }

    public void ActivateNextChain()
    {
        if (!IsActive)
        {
            IsActive = true;
        }
        
        foreach (var chain in footprintsChains)
        {
            // A chain object that is already active counts as used, so child order decides the
            // progress.
            if (!chain.gameObject.activeInHierarchy)
            {
                chain.gameObject.SetActive(true);
                this.ExecAfterDelay(() => { chain.ShowFootprintsChain(); }, activationDelay);
                chain.GetComponent<StateController>().OnAllStatesFinished.AddListener(ActivateNextChain);
                
                return;
            }
        }

        OnAllChainsDone.Invoke();
    }

    void DeactivateChains()
    {
        foreach (var chain in footprintsChains)
        {
            chain.gameObject.SetActive(false);
        }
    }

    void SetActualFootprints()
    {
        var footprints = GetComponentsInChildren<Footprint>().ToList();
        foreach (var footprint in footprints)
        {
            footprint.SetFootprintSprites(inactiveSprite, activeSprite);
        }
    }
}
