/*
 * Serializable record describing one particle effect: title, multi-line description, weapon flag,
 * prefab, and spawn position and rotation.
 */
using System;
using UnityEngine;

[Serializable]
public class ParticleExamples
{
    public string title;

    [TextArea]
    public string description;

    public bool isWeaponEffect;

    public GameObject particleSystemGO;

    public Vector3 particlePosition;

    public Vector3 particleRotation;
}
