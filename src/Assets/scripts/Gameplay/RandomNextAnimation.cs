/*
 * On entering an animator state, picks a weighted random index and writes it, plus one, to the
 * transitionIndex parameter.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomNextAnimation : StateMachineBehaviour
{
    public List<float> probabilities = new List<float>();
    private float[] probabilitiesSum;

    private int count;

    void Awake()
    {
        count = probabilities.Count;
        if (count <= 0) return;
        probabilitiesSum = new float[count];
        probabilitiesSum[0] = probabilities[0];
        for (var i = 1; i < count; i++)
        {
            // Running totals, for example weights 1 and 3 give 1 and 4.
            probabilitiesSum[i] = probabilitiesSum[i - 1] + probabilities[i];
        }
    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        OnState(animator);
    }

    private void OnState(Animator animator)
    {
        if (count <= 0) return;
        // For totals 1 and 4, p below 1 gives transitionIndex 1 and anything else gives 2. The
        // default of the last index covers p equal to the total.
        var p = Random.Range(0, probabilitiesSum[count - 1]);
        var index = count - 1;
        for (var i = 0; i < count; i++)
        {
            if (!(p < probabilitiesSum[i])) continue;
            index = i;
            break;
        }

        animator.SetInteger("transitionIndex", index + 1);
    }
}
