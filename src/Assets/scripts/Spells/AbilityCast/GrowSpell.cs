/*
 * Cast puts every active object tagged "Tree" into its manual time state through its
 * InteractableObject component, once per call.
 */
using System.Linq;
using Interactable;
using UnityEngine;

namespace game
{
    public class GrowSpell : MonoBehaviour
    {
        public void Cast()
        {
            var objs = GameObject.FindGameObjectsWithTag("Tree")
                .Select(t => t.GetComponent<InteractableObject>()).ToList();


            objs.ForEach(obj =>
            {
                obj.ActivateManualTimeState();
            });
        }
    }
}
