/*
 * Plays a weapon's muzzle flash, smoke and firing sound for one shot.
 */
using UnityEngine;

public class WeaponFirePoint : MonoBehaviour {

    public string weaponType;

    public Animator muzzleFlash;
    public ParticleSystem smokeEffect;
    public UnitSoundManager.UnitSoundType soundEffect;

    /// <summary>
    /// The sound manager is passed in by the caller instead of stored, so one fire point can play
    /// through whichever unit fires it.
    /// </summary>
    public void Fired(UnitSoundManager soundmanager)
    {
        muzzleFlash.SetTrigger("Fire");
        smokeEffect.Play();
        soundmanager.PlayUnitSound(soundEffect);
    }

}
