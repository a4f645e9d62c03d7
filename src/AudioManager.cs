/*
 * Keeps a fixed pool of AudioSource child objects for each sound category (sound effects,
 * dialogue, music), and the pool survives scene loads. Static calls play, stop, query and set
 * volume on these sources. Each call first looks up an AudioManager in the scene, so one must
 * exist before any call is made. Playing takes the first idle source of the category, sets its
 * clip and loop flag, and renames its GameObject after the clip. The stop and query calls then
 * find sources by that name.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour {
    /// <summary>
    /// Pool size for each category. It sizes the three arrays, the Awake loop and every scan, so at
    /// most 10 clips of one category can sound at once.
    /// </summary>
    private const int NUM_MAX_AUDIOSOURCES = 10;
    public enum SoundType { SFX, Dialogues, Music };

    public GameObject[] dialoguesList = new GameObject[NUM_MAX_AUDIOSOURCES];
    public GameObject[] musicList = new GameObject[NUM_MAX_AUDIOSOURCES];
    public GameObject[] sfxList = new GameObject[NUM_MAX_AUDIOSOURCES];

    public List<AudioClip> SFXSuccessList = new List<AudioClip>();
    public List<AudioClip> SFXFailList = new List<AudioClip>();
    public List<AudioClip> SFXDragList = new List<AudioClip>();

    /// <summary>
    /// Each pass makes one child GameObject with an AudioSource for each category, so after Awake
    /// every array slot holds a source parented under this object.
    /// </summary>
    void Awake() {
        // Keeps the manager alive across scene loads, and through parenting all its pooled sources
        // too.
        DontDestroyOnLoad(this.gameObject);

        GameObject dialogues;
        GameObject music;
        GameObject sfx;

        for (int i = 0; i < NUM_MAX_AUDIOSOURCES; i++) {
            dialogues = new GameObject("dialogues");
            dialoguesList[i] = dialogues;
            dialogues.AddComponent<AudioSource>();
            dialogues.transform.parent = this.transform;

            music = new GameObject("music");
            musicList[i] = music;
            music.AddComponent<AudioSource>();
            music.transform.parent = this.transform;

            sfx = new GameObject("sfx");
            sfxList[i] = sfx;
            sfx.AddComponent<AudioSource>();
            sfx.transform.parent = this.transform;
        }
    }

    /// <summary>
    /// Routes a play request to the pool of that category. For example,
    /// SetAudioPlay(SoundType.Music, clip, true) reaches playMusic and loops the clip on the first
    /// idle music source.
    /// </summary>
    public static void SetAudioPlay(SoundType st, AudioClip clip, bool loop=false) {
        AudioManager instance = FindSceneObjectsOfType(typeof(AudioManager))[0] as AudioManager;

        switch (st) {
            case (SoundType.SFX):
            playSFX(clip, loop);
            break;
            case (SoundType.Dialogues):
            playDialogues(clip, loop);
            break;
            case (SoundType.Music):
            playMusic(clip, loop);
            break;
        }
    }

    public static void SetAudioVolume(SoundType st, float volume) {
        AudioManager instance = FindSceneObjectsOfType(typeof(AudioManager))[0] as AudioManager;

        switch (st) {
            case (SoundType.SFX):
            setSFXVolume(volume);
            break;
            case (SoundType.Dialogues):
            setDialoguesVolume(volume);
            break;
            case (SoundType.Music):
            setMusicVolume(volume);
            break;
        }
    }

    /// <summary>
    /// Scans slots 0 to 9 and uses the first whose source is not playing. If all ten are busy, the
    /// request is dropped and nothing plays.
    /// </summary>
    private static void playSFX(AudioClip clip, bool loop=false) {
        AudioManager instance = FindSceneObjectsOfType(typeof(AudioManager))[0] as AudioManager;

        for (int i = 0; i < NUM_MAX_AUDIOSOURCES; i++) {
            if (!instance.sfxList[i].audio.isPlaying) {
                // Renaming the slot after the clip is what lets stopSFX find it later by clip
                // name.
                instance.sfxList[i].name = clip.name;
                instance.sfxList[i].audio.loop = loop;
                instance.sfxList[i].audio.clip = clip;
                instance.sfxList[i].audio.Play();
                break;
            }
        }
    }

    private static void playDialogues(AudioClip clip, bool loop=false) {
        AudioManager instance = FindSceneObjectsOfType(typeof(AudioManager))[0] as AudioManager;

        for (int i = 0; i < NUM_MAX_AUDIOSOURCES; i++) {
            if (!instance.dialoguesList[i].audio.isPlaying) {
                instance.dialoguesList[i].name = clip.name;
                instance.dialoguesList[i].audio.loop = loop;
                instance.dialoguesList[i].audio.clip = clip;
                instance.dialoguesList[i].audio.Play();
                break;
            }
        }
    }

    private static void playMusic(AudioClip clip, bool loop=false) {
        AudioManager instance = FindSceneObjectsOfType(typeof(AudioManager))[0] as AudioManager;

        for (int i = 0; i < NUM_MAX_AUDIOSOURCES; i++) {
            if (!instance.musicList[i].audio.isPlaying) {
                instance.musicList[i].name = clip.name;
                instance.musicList[i].audio.loop = loop;
                instance.musicList[i].audio.clip = clip;
                instance.musicList[i].audio.Play();
                break;
            }
        }
    }

    /// <summary>
    /// Stops the first music slot whose name matches, whether or not it is playing. Slots keep the
    /// last clip name after they stop, so when two slots share a name, only the lower index is
    /// stopped.
    /// </summary>
    public static void stopMusic(string name) {
        AudioManager instance = FindSceneObjectsOfType(typeof(AudioManager))[0] as AudioManager;

        for (int i = 0; i < NUM_MAX_AUDIOSOURCES; i++) {
            if (instance.musicList[i].name == name) {
                instance.musicList[i].audio.Stop();
                break;
            }
        }
    }

    /// <summary>
    /// Unlike stopMusic, a slot must match the name and also still be playing. A finished slot with
    /// the same name is passed over in favour of a later one that is sounding.
    /// </summary>
    public static void stopSFX(string name) {
        AudioManager instance = FindSceneObjectsOfType(typeof(AudioManager))[0] as AudioManager;

        for (int i = 0; i < NUM_MAX_AUDIOSOURCES; i++) {
            if (instance.sfxList[i].name == name && instance.sfxList[i].audio.isPlaying) {
                instance.sfxList[i].audio.Stop();
                break;
            }
        }
    }

    public static void stopAllSFX() {
        AudioManager instance = FindSceneObjectsOfType(typeof(AudioManager))[0] as AudioManager;

        for (int i = 0; i < NUM_MAX_AUDIOSOURCES; i++) {
            instance.sfxList[i].audio.Stop();
        }
    }

    public static void stopAllMusic() {
        AudioManager instance = FindSceneObjectsOfType(typeof(AudioManager))[0] as AudioManager;

        for (int i = 0; i < NUM_MAX_AUDIOSOURCES; i++) {
            instance.musicList[i].audio.Stop();
        }
    }

    /// <summary>
    /// Answers from the first music slot with that name. If that slot has stopped, the result is
    /// false even when a later slot with the same name is playing. No match also gives false.
    /// </summary>
    public static bool isMusicPlaying(string name) {
        AudioManager instance = FindSceneObjectsOfType(typeof(AudioManager))[0] as AudioManager;

        for (int i = 0; i < NUM_MAX_AUDIOSOURCES; i++) {
            if (instance.musicList[i].name == name) {
                return instance.musicList[i].audio.isPlaying;
            }
        }

        return false;
    }

    /// <summary>
    /// Writes the volume to every slot, idle or busy, so clips started later play at the same level
    /// until it is changed again.
    /// </summary>
    public static void setSFXVolume(float volume) {
        AudioManager instance = FindSceneObjectsOfType(typeof(AudioManager))[0] as AudioManager;

        for (int i = 0; i < NUM_MAX_AUDIOSOURCES; i++) {
            instance.sfxList[i].audio.volume = volume;
        }
    }

    public static void setDialoguesVolume(float volume) {
        AudioManager instance = FindSceneObjectsOfType(typeof(AudioManager))[0] as AudioManager;

        for (int i = 0; i < NUM_MAX_AUDIOSOURCES; i++) {
            instance.dialoguesList[i].audio.volume = volume;
        }
    }

    public static void setMusicVolume(float volume) {
        AudioManager instance = FindSceneObjectsOfType(typeof(AudioManager))[0] as AudioManager;

        for (int i = 0; i < NUM_MAX_AUDIOSOURCES; i++) {
            instance.musicList[i].audio.volume = volume;
        }
    }
}
