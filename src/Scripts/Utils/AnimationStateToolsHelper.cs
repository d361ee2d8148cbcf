/*
 * Animator state behaviour that shows named children of the animator's object while the state is
 * active: on entry it finds them by path and enables them, and on exit it disables them again.
 */
using System.Collections.Generic;
using UnityEngine;
using game;

public class AnimationStateToolsHelper : StateMachineBehaviour
{
    public string ObjectName;
    public List<string> ObjectsToEnable = new List<string>();

    GameObject _obj;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (string.IsNullOrEmpty(ObjectName) && ObjectsToEnable.Count == 0)
            return;

        // The ObjectName child is looked up once and cached, while each ObjectsToEnable entry is
        // searched for again on every enter and exit.
        if (_obj == null && !string.IsNullOrEmpty(ObjectName))
                _obj = animator.gameObject.transform.Find(ObjectName).gameObject;

        foreach (var str in ObjectsToEnable)
        {
            animator.gameObject.transform.Find(str).gameObject.SetActive(true);
        }
        
        _obj?.SetActive(true);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _obj?.SetActive(false);
        foreach (var str in ObjectsToEnable)
        {
            animator.gameObject.transform.Find(str).gameObject.SetActive(false);
        }
    }
}
