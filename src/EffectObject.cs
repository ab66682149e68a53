/*
 * Plays its particle system each time the pooled object is enabled, and hands the object back to
 * the pool after returnDelay seconds.
 */
using UnityEngine;
using System.Collections;

public class EffectObject : MonoBehaviour {

    public ParticleSystem particle;

    public float returnDelay = 5f;

    public void OnEnable()
    {
        particle.Play();
        StartCoroutine(ReturnDelay());
    }

    IEnumerator ReturnDelay()
    {
        yield return new WaitForSeconds(returnDelay);
        ObjectPool.instance.ReturnAnObject(this.gameObject);
    }

}
