/*
 * A fire that the extinguisher's particles can put out: Extinguish stops the ParticleSystem on
 * this object.
 */
using UnityEngine;

public class ExtinguishableFire : MonoBehaviour
{
    public void Extinguish()
    {
        GetComponent<ParticleSystem>().Stop();
    }
}
