/*
 * Wraps a sibling IceSoundManager in static methods that work on two channels, "music" and
 * "sound". Awake stores the component, switches both channels on and applies the volumes held by
 * LocalDB, then disables the component. LocalDB.Init must run first, or the field defaults of 1
 * apply. Every static method does nothing until Awake has set manager.
 */
using UnityEngine;

[RequireComponent(typeof(IceSoundManager))]
public class SoundManager : MonoBehaviour {
    private static IceSoundManager manager;
    /// <summary>
    /// paused records whether music was paused through this class. firstPause lets only the first
    /// pauseMusic(int) call schedule a repeat pause.
    /// </summary>
    private static bool firstPause=true, paused, hasInit;
    public void Awake(){
        manager = GetComponent<IceSoundManager>();
        manager.SetChannelSoundOff("music", false, false);
        manager.SetChannelSoundOff("sound", false, false);
		hasInit = true;
        SetMusicVolume(LocalDB.musicVolume);
        SetSoundVolume(LocalDB.soundVolume);
        enabled = false;
    }
    public static void SetMusicVolume(float volume){
        if(manager != null){
			LocalDB.updateMusicVolume(volume);
            manager.SetChannelVolume("music", volume);
            // Each change is also saved through LocalDB. A volume at or near zero pauses the
            // channel instead of playing it silently.
            if(volume > 0 && !Mathf.Approximately(volume,0)){
                manager.ResumeAll("music", volume);
            }else{
                manager.PauseAll("music");
            }
        }
    }
    public static void SetSoundVolume(float volume){
        if(manager != null){
			LocalDB.updateSoundVolume(volume);
            manager.SetChannelVolume("sound", volume);
            if(volume > 0 && !Mathf.Approximately(volume,0)){
                manager.ResumeAll("sound", volume);
            }else{
                manager.PauseAll("sound");
            }
        }
    }
    public static void ResumeMusic(){
        if (manager != null) {
            paused = false;
            manager.ResumeAll ("music", LocalDB.musicVolume);
        }
    }
    public static void PlaySound(int name, float volume = -1, bool loop = false, float delayTime = 0)
    {
        if (manager != null) {
			if(volume < 0)
			{
				volume = LocalDB.soundVolume;
			}
            // A negative volume means the stored sound volume is used, and a volume of 0.05 or
            // lower skips playback entirely.
            if (volume > 0.05f) {
                manager.Play ("sound", name, loop, volume, 1f, AudioRolloffMode.Linear, delayTime);
            }
        }
    }
    public static void StopSound(int name)
    {
        if (manager != null) {
            manager.Stop ("sound", name);
        }
    }   
    public static void PlayMusic(int name, float volume = -1)
    {
        if (manager != null) {
			if(volume < 0)
			{
				volume = LocalDB.musicVolume;
			}
            manager.Play("music", name, true, volume, 1f, AudioRolloffMode.Linear, 0);
        }
    }
    public static void pauseMusic()
    {
        if (manager != null) {
            paused = true;
            manager.PauseAll ("music");
        }
    }
    public static void pauseMusic(int name)
    {
        if (manager != null)
        {
            paused = true;
            manager.Pause("music", name);
            // Only the first call schedules the IceTimer callback. That callback pauses the same
            // track again only if paused is still set, so a ResumeMusic call in between leaves the
            // track playing.
            if (firstPause)
            {
                firstPause = false;
                IceTimer.Start(0.5f, 1, null, delegate
                {
                    if (paused)
                    {
                        manager.Pause("music", name);
                    }
                }, true);
            }
        }
    }
}
