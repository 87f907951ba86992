/*
 * Asset holding one AnimationCurve that other components reference for easing.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New AnimationCurve", menuName = "Scriptable Objects/Animation Curve")]

public class AnimCurve : ScriptableObject
{
    public AnimationCurve curve;
}
