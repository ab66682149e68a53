/*
 * Exposes FootStep so callers can play the unit's foot sound through its UnitSoundManager.
 */
using UnityEngine;

public class FootStepManager : MonoBehaviour {

    public UnitSoundManager soundManager;

    public void FootStep()
    {
        soundManager.PlayUnitSound(UnitSoundManager.UnitSoundType.foot);
    }
}
