/*
 * Plays randomized unit sound effects on one of three audio sources. PlayUnitSound maps a sound
 * type to its effect set, rolls that set's chance, picks a random clip and hands it to PlaySound.
 * PlaySound asks the shared AudioChannelManager.instacne whether the clip may play under its
 * limit, unless ignoreSoundLimit overrides the answer. It then scales the volume by the saved SFX
 * setting.
 */
using UnityEngine;

public class UnitSoundManager : MonoBehaviour
{

    /// <summary>
    /// Each value selects one effect set in PlayUnitSound; land reads the shipLand set.
    /// </summary>
    public enum UnitSoundType
    {
        foot, weapon, voice, spawn, death, land, impact, jump, knife, pistol, rifle, pulse, smg, shotgun, launcher, pistolSwitch, rifleSwitch, pulseSwitch, smgSwitch, shotgunSwitch, launcherSwitch
    }

    /// <summary>
    /// Only foot sounds use source_Steps and only weapon sounds use source_Weapon; every other
    /// type, including the gun and switch sounds, plays on source_Voice.
    /// </summary>
    public AudioSource source_Steps;//play steps
    public AudioSource source_Weapon;//play weapon
    public AudioSource source_Voice;//play voice

    /// <summary>
    /// Each set supplies a clip array, a chance out of 10, a volume, a limit and a timeDelayed
    /// flag, as PlayUnitSound reads them.
    /// </summary>
    public UnitSoundEffect step;
    public UnitSoundEffect weapon;
    public UnitSoundEffect impact, voice, spawn, knife, jump, shipLand, death;
    public UnitSoundEffect pistol, rifle, pulse, smg, shotgun, launcher;
    public UnitSoundEffect pistolSwitch, rifleSwitch, pulseSwitch, smgSwitch, shotgunSwitch, launcherSwitch;

    /// <summary>
    /// When true, a clip plays even if the channel manager refuses it; the manager is still asked
    /// first.
    /// </summary>
    public bool ignoreSoundLimit;
    /// <summary>
    /// Does nothing for an empty clip array or a failed roll, so callers may invoke it every time
    /// the event happens.
    /// </summary>
    public void PlayUnitSound(UnitSoundType soundType)
    {
        // Every enum value has a case, and each case repeats the same check, roll, pick and play
        // steps with its own set and source.
        switch (soundType)
        {
            case UnitSoundType.foot:
                // Guards the clip pick: Random.Range(0, 0) returns 0, which would index past an
                // empty array.
                if (step.effect.Length > 0)
                {
                    // Integer Random.Range excludes its upper bound and yields 0 to 9, so chance
                    // is out of 10. For example, chance 3 passes on 0, 1 and 2, a 30 percent rate;
                    // 0 or less never plays and 10 or more always plays.
                    if (Random.Range(0, 10) < step.chance)
                        PlaySound(step.effect[Random.Range(0, step.effect.Length)], step.volume, source_Steps, step.limit, step.timeDelayed);
                }
                break;
            // Voice, spawn, land, death, impact, jump, knife and all gun and switch sounds play
            // through the same source_Voice.
            case UnitSoundType.voice:
                if (voice.effect.Length > 0)
                {
                    if (Random.Range(0, 10) < voice.chance)
                        PlaySound(voice.effect[Random.Range(0, voice.effect.Length)], voice.volume, source_Voice, voice.limit, voice.timeDelayed);
                }
                break;
            // Weapon sounds are the only ones routed to source_Weapon.
            case UnitSoundType.weapon:
                if (weapon.effect.Length > 0)
                {
                    if (Random.Range(0, 10) < weapon.chance)
                        PlaySound(weapon.effect[Random.Range(0, weapon.effect.Length)], weapon.volume, source_Weapon, weapon.limit, weapon.timeDelayed);
                }
                break;
            // Spawn, like the cases after it, plays on source_Voice with its own set's volume,
            // limit and timeDelayed.
            case UnitSoundType.spawn:
                if (spawn.effect.Length > 0)
                {
                    if (Random.Range(0, 10) < spawn.chance)
                        PlaySound(spawn.effect[Random.Range(0, spawn.effect.Length)], spawn.volume, source_Voice, spawn.limit, spawn.timeDelayed);
                }
                break;
            // The land type reads the shipLand set.
            case UnitSoundType.land:
                if (shipLand.effect.Length > 0)
                {
                    if (Random.Range(0, 10) < shipLand.chance)
                        PlaySound(shipLand.effect[Random.Range(0, shipLand.effect.Length)], shipLand.volume, source_Voice, shipLand.limit, shipLand.timeDelayed);
                }
                break;
            case UnitSoundType.death:
                if (death.effect.Length > 0)
                {
                    if (Random.Range(0, 10) < death.chance)
                        PlaySound(death.effect[Random.Range(0, death.effect.Length)], death.volume, source_Voice, death.limit, death.timeDelayed);
                }
                break;

            case UnitSoundType.impact:
                if (impact.effect.Length > 0)
                {
                    if (Random.Range(0, 10) < impact.chance)
                        PlaySound(impact.effect[Random.Range(0, impact.effect.Length)], impact.volume, source_Voice, impact.limit, impact.timeDelayed);
                }
                break;
            case UnitSoundType.jump:
                if (jump.effect.Length > 0)
                {
                    if (Random.Range(0, 10) < jump.chance)
                        PlaySound(jump.effect[Random.Range(0, jump.effect.Length)], jump.volume, source_Voice, jump.limit, jump.timeDelayed);
                }
                break;
            case UnitSoundType.knife:
                if (knife.effect.Length > 0)
                {
                    if (Random.Range(0, 10) < knife.chance)
                        PlaySound(knife.effect[Random.Range(0, knife.effect.Length)], knife.volume, source_Voice, knife.limit, knife.timeDelayed);
                }
                break;
            // The gun firing sounds below use source_Voice, not source_Weapon.
            case UnitSoundType.pistol:
                if (pistol.effect.Length > 0)
                {
                    if (Random.Range(0, 10) < pistol.chance)
                        PlaySound(pistol.effect[Random.Range(0, pistol.effect.Length)], pistol.volume, source_Voice, pistol.limit, pistol.timeDelayed);
                }
                break;
            case UnitSoundType.pulse:
                if (pulse.effect.Length > 0)
                {
                    if (Random.Range(0, 10) < pulse.chance)
                        PlaySound(pulse.effect[Random.Range(0, pulse.effect.Length)], pulse.volume, source_Voice, pulse.limit, pulse.timeDelayed);
                }
                break;
            case UnitSoundType.rifle:
                if (rifle.effect.Length > 0)
                {
                    if (Random.Range(0, 10) < rifle.chance)
                        PlaySound(rifle.effect[Random.Range(0, rifle.effect.Length)], rifle.volume, source_Voice, rifle.limit, rifle.timeDelayed);
                }
                break;
            case UnitSoundType.smg:
                if (smg.effect.Length > 0)
                {
                    if (Random.Range(0, 10) < smg.chance)
                        PlaySound(smg.effect[Random.Range(0, smg.effect.Length)], smg.volume, source_Voice, smg.limit, smg.timeDelayed);
                }
                break;
            case UnitSoundType.shotgun:
                if (shotgun.effect.Length > 0)
                {
                    if (Random.Range(0, 10) < shotgun.chance)
                        PlaySound(shotgun.effect[Random.Range(0, shotgun.effect.Length)], shotgun.volume, source_Voice, shotgun.limit, shotgun.timeDelayed);
                }
                break;
            case UnitSoundType.launcher:
                if (launcher.effect.Length > 0)
                {
                    if (Random.Range(0, 10) < launcher.chance)
                        PlaySound(launcher.effect[Random.Range(0, launcher.effect.Length)], launcher.volume, source_Voice, launcher.limit, launcher.timeDelayed);
                }
                break;
            // Switch sounds follow the same pattern, one set per gun, all on source_Voice.
            case UnitSoundType.pistolSwitch:
                if (pistolSwitch.effect.Length > 0)
                {
                    if (Random.Range(0, 10) < pistolSwitch.chance)
                        PlaySound(pistolSwitch.effect[Random.Range(0, pistolSwitch.effect.Length)], pistolSwitch.volume, source_Voice, pistolSwitch.limit, pistolSwitch.timeDelayed);
                }
                break;
            case UnitSoundType.rifleSwitch:
                if (rifleSwitch.effect.Length > 0)
                {
                    if (Random.Range(0, 10) < rifleSwitch.chance)
                        PlaySound(rifleSwitch.effect[Random.Range(0, rifleSwitch.effect.Length)], rifleSwitch.volume, source_Voice, rifleSwitch.limit, rifleSwitch.timeDelayed);
                }
                break;
            case UnitSoundType.pulseSwitch:
                if (pulseSwitch.effect.Length > 0)
                {
                    if (Random.Range(0, 10) < pulseSwitch.chance)
                        PlaySound(pulseSwitch.effect[Random.Range(0, pulseSwitch.effect.Length)], pulseSwitch.volume, source_Voice, pulseSwitch.limit, pulseSwitch.timeDelayed);
                }
                break;
            case UnitSoundType.smgSwitch:
                if (smgSwitch.effect.Length > 0)
                {
                    if (Random.Range(0, 10) < smgSwitch.chance)
                        PlaySound(smgSwitch.effect[Random.Range(0, smgSwitch.effect.Length)], smgSwitch.volume, source_Voice, smgSwitch.limit, smgSwitch.timeDelayed);
                }
                break;
            case UnitSoundType.shotgunSwitch:
                if (shotgunSwitch.effect.Length > 0)
                {
                    if (Random.Range(0, 10) < shotgunSwitch.chance)
                        PlaySound(shotgunSwitch.effect[Random.Range(0, shotgunSwitch.effect.Length)], shotgunSwitch.volume, source_Voice, shotgunSwitch.limit, shotgunSwitch.timeDelayed);
                }
                break;
            // Last case; because the switch has no default, an enum value without a case here
            // plays nothing.
            case UnitSoundType.launcherSwitch:
                if (launcherSwitch.effect.Length > 0)
                {
                    if (Random.Range(0, 10) < launcherSwitch.chance)
                        PlaySound(launcherSwitch.effect[Random.Range(0, launcherSwitch.effect.Length)], launcherSwitch.volume, source_Voice, launcherSwitch.limit, launcherSwitch.timeDelayed);
                }
                break;
        }
    }

    /// <summary>
    /// Plays nothing when the clip is missing or AudioChannelManager.instacne does not exist; limit
    /// and timeDelayed are passed through for the manager to judge.
    /// </summary>
    public void PlaySound(AudioClip clip, float vol, AudioSource source, int limit, bool timeDelayed)
    {
        // The clip is identified to the manager only by its name.
        if (clip && AudioChannelManager.instacne)
        {
            // CanPlay runs first even when ignoreSoundLimit is set, because the call sits on the
            // left of the or.
            if (AudioChannelManager.instacne.CanPlay(clip.name, limit, source, timeDelayed) || ignoreSoundLimit)
            {
                // The SFX setting defaults to 1 when unset, so a volume of 0.5 with no saved
                // setting plays at 0.5. The scale is this shot's own; the shared source's volume
                // is left alone.
                source.PlayOneShot(clip, vol * PlayerPrefs.GetFloat("SFX", 1));
            }
            else
            {

            }
        }
    }

}
