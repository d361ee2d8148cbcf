/*
 * Asset holding the inactive and active sprites of one pose.
 */
using UnityEngine;

[CreateAssetMenu]
public class Pose : ScriptableObject
{
    public Sprite inactiveSprite;
    public Sprite activeSprite;
}
