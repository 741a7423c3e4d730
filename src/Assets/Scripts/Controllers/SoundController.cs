/*
 * Plays game audio through AudioSources added at Start, picking clips from Allaudio and sources
 * from AllSources by index.
 */
using System.Collections.Generic;
using Assets.Scripts;
using UnityEngine;
using UnityEngine.UI;

public class SoundController : MonoBehaviour
{
    public List<AudioClip> Allaudio;
    public List<AudioSource> AllSources; 

    private void Awake()
    {
        StateController.SoundController = this;
    }

    private void Start ()
    {
        // Four sources are appended. The indices used elsewhere, 1 for music and 2 for clicks,
        // count from whatever AllSources already holds.
        AllSources.Add(gameObject.AddComponent<AudioSource>());
        AllSources.Add(gameObject.AddComponent<AudioSource>());
        AllSources.Add(gameObject.AddComponent<AudioSource>());
        AllSources.Add(gameObject.AddComponent<AudioSource>());
        AllSources[1].volume = 0.5f;
        // Clip 2 starts looping on the half-volume source 1 at launch.
        PlayAudio(2,1,true);
    }
	
	private void Update () {
	
	}
    
    public void SetVolumeSound(Slider vol)
    {
        // The sound slider drives both the source at EnumAudioMixer.Sounds and source 2.
        AllSources[(int)EnumAudioMixer.Sounds].volume = vol.value;
        AllSources[2].volume = vol.value;
    }

    public void SetVolumeMusic(Slider vol)
    {
        AllSources[1].volume = vol.value;
    }

    public void PlayAudio(int audioId, int sourceId, bool loop = false)
    {
        // Stopping first means each source plays one clip at a time, and a new call cuts off the
        // previous clip.
        StopAudio(sourceId);
        AllSources[sourceId].clip = Allaudio[audioId];
        AllSources[sourceId].loop = loop;
        AllSources[sourceId].Play();
    }

    public void StopAudio(int sourceId)
    {
        AllSources[sourceId].Stop();
    }
}
