/*
 * Plays sounds from Resources at the main camera, which must exist. One-shot effects each get a
 * temporary GameObject that destroys itself when its clip ends. Background music reuses a single
 * looping AudioSource on the camera, so each new track replaces the last one.
 */
using UnityEngine;

public class AudioManager
{
    public static AudioSource PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
    {
        GameObject gameObject = new GameObject(clip.name);
        gameObject.transform.position = position;
        AudioSource audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.clip = clip;
        // A spatialBlend of 1 makes the sound fully 3D, and the callers place it at the camera so
        // it stays at full volume.
        audioSource.spatialBlend = 1f;
        audioSource.volume = volume;
        audioSource.Play();
        // The delay is the clip length times timeScale, with a floor of 0.01; for example, a 2 s
        // clip at timeScale 0.5 is destroyed after 1 s.
        UnityEngine.Object.Destroy(gameObject, clip.length * ((Time.timeScale >= 0.01f) ? Time.timeScale : 0.01f));
        return audioSource;
    }

    public static AudioSource PlaySound(string name, bool islocal = true)
    {
        // With islocal true the name is looked up under music/; with false it is used as the full
        // Resources path.
        string text = "music/" + name;
        if (!islocal)
        {
            text = name;
        }
        object asset = Resources.Load(text);
        AudioListener audioListener = Camera.main.GetComponent<AudioListener>();
        // Adds a listener to the camera if it has none, so the clip can be heard.
        if (audioListener == null)
        {
            Camera.main.gameObject.AddComponent<AudioListener>();
        }
        AudioClip audioClip = asset as AudioClip;
        if (audioClip != null)
        {
            return AudioManager.PlayClipAtPoint(audioClip, Camera.main.transform.position, 1f);
        }
        // Returns null when nothing is found at the path or the asset is not an AudioClip.
        return null;
    }

    public static void PlayBGM(string name)
    {
        string path = "music/" + name;
        AudioClip audioclip = Resources.Load(path) as AudioClip;
        GameObject gameobject = Camera.main.gameObject;
        if (gameobject.GetComponent<AudioListener>() == null)
        {
            gameobject.AddComponent<AudioListener>();
        }
        // Adds a source only the first time; later calls reuse it.
        if (gameobject.GetComponent<AudioSource>() == null)
        {
            gameobject.AddComponent<AudioSource>();
        }
        AudioSource audiosource = gameobject.GetComponent<AudioSource>();
        audiosource.clip = audioclip;
        audiosource.loop = true;
        audiosource.Play();
    }
}
