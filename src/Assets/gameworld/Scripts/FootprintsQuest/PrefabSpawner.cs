/*
 * Spawns hidden instances of the prefab at this object's origin and tracks only the latest one,
 * which ActivateCurrentPrefab then shows. Earlier instances stay hidden.
 */
using UnityEngine;

public class PrefabSpawner : MonoBehaviour
{
    [SerializeField] 
    private GameObject prefab;
    GameObject currentPrefab;
    
    public void SpawnNewPrefab()
    {
        currentPrefab = Instantiate(prefab, transform);
        currentPrefab.transform.localPosition = Vector3.zero;
        currentPrefab.gameObject.SetActive(false);
    }
    
    public void ActivateCurrentPrefab() =>
        currentPrefab.gameObject.SetActive(true);
}
