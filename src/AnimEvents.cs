/*
 * Plays named particle systems and audio clips on request through SoundsManager, and stops every
 * emitter in OnReset. Awake puts each assigned source into a state where it plays only when asked:
 * full volume, no looping, not playing on awake. Because of ExecuteInEditMode, Awake also runs in
 * the editor and changes the sources there.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnimEvents: MonoBehaviour {

    public ParticleSystem[] emitters;
    public AudioSource[] audioSources;
    public AudioSource singleSource;

    public AudioClip[] audioClips;
    public AudioClip singleClip;


    void Awake()
    {
       
        if(audioSources != null)
        {
            foreach (AudioSource src in audioSources)
            {
                src.volume = 1;
                src.playOnAwake = false;
                src.loop = false;
            }

        }
          if(singleSource != null)
        {
                singleSource.volume = 1;
                singleSource.loop = false;
                singleSource.playOnAwake = false;
        }
    }

    // Use this for initialization
    void Start () {
    
    }

    /// <summary>
    /// Plays every emitter whose GameObject name equals the given string, so emitters with the same
    /// name all start together.
    /// </summary>
    public void PlayEmitter(string name)
    {
     	
        foreach(ParticleSystem ps in emitters)
        {
            if(ps.name == name)
            {
                ps.Play();
            }
        }
    }

    public void PlayRandomClip()
    {
        
        if(audioSources != null)
        {
            // Only the first idle source gets a clip; if every source is playing, no sound plays.
            // Random.Range with int arguments excludes its maximum, so every clip index can be
            // picked.
            foreach(AudioSource source in audioSources)
            {
                if(source.isPlaying == false)
                {
                    source.clip = audioClips[Random.Range(0, audioClips.Length)];
                    
                    SoundsManager.Instance.PlaySource(source);

                    break;
                }
            }
        }
    }

    public void PlaySingleClip()
    {
        if(singleSource != null)
        {
            singleSource.clip = singleClip;
            
            SoundsManager.Instance.PlaySource(singleSource);
        }
    }

    //指定播放[0,n]声音中的一个
    public void PlaySound(int clipIndex)
    {
        // Every source gets the same clip and is played, even a source that is already playing.
        foreach(AudioSource source in audioSources)
        {
            source.clip = audioClips[clipIndex];
            
            SoundsManager.Instance.PlaySource(source);
        }
    }

    //指定某个Source组里的SourceClip组合播放 split（Source,Clip）
    public void PlaySourceSound(string SourceClip)
    {
        // The argument holds a source index and a clip index, so "1,3" plays clip 3 on source 1. A
        // part that fails to parse becomes 0 through TryParse.
        string[] split = SourceClip.Split(",".ToCharArray(),System.StringSplitOptions.RemoveEmptyEntries);
        int[] int_split = new int[split.Length];

        for(int i = 0; i < int_split.Length; i++)
        {
            int.TryParse(split[i],out int_split[i]);
        }
        
        audioSources[int_split[0]].clip = audioClips[int_split[1]];
        SoundsManager.Instance.PlaySource(audioSources[int_split[0]]);
    }

    void OnReset()
    {
        foreach(ParticleSystem ps in emitters)
        {
            ps.Stop();
        }
    }
}
