using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimatorRandomOffset : MonoBehaviour
{
    public float MinOffset;
    public float MaxOffset;

    // Start is called before the first frame update
    void Start()
    {
        var anim = GetComponent<Animator>();
        if (anim == null)
            return;
        var offset = Random.Range(MinOffset, MaxOffset);
        anim.Update(offset);
    }
}
