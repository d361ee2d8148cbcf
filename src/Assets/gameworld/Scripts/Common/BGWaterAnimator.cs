/*
 * Passes Speed to the Animator's Speed parameter once, so later changes to the field are not
 * applied.
 */
using UnityEngine;

public class BGWaterAnimator : MonoBehaviour
{
    public float Speed = 0.6f;
    private Animator _animator;
    
    private void Start()
    {
        _animator = GetComponent<Animator>();
        _animator.SetFloat("Speed", Speed);
    }
}
