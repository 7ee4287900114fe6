/*
 * Plays menu-side audio on four AudioSources that Awake adds to this GameObject, handing each clip
 * to SoundsManager.Instance to play. Update runs music volume fades from flags set by FadeOutMusic
 * and FadeInMusic. It also polls the end-game jingle so that interface music resumes once the
 * jingle finishes. PlayMusic reads the ZG_Interface found in Start, so it relies on Start having
 * run.
 */
using UnityEngine;


public class ZG_OffgameSoundsManager : MonoBehaviour {

	public AudioClip click;
	public AudioClip music;
	public AudioClip interfaceMusic;
	public AudioClip endGame;

	//Sorgenti audio
	protected AudioSource musicSource;
	protected AudioSource logSource;
	protected AudioSource jingleSource;
	protected AudioSource bgSource;

	protected ZG_Interface interfaces;
	protected bool gameEnded;

	//Variabili per volume fadein/fadeout musica
	protected bool fadeOutMusic;
	protected bool fadeInMusic;
	protected float initialMusicVolume;
	protected float volumeToReach;

	private void PlayMusic(){
		// Skips restarting when the interface track is already playing; another clip or a stopped
		// source lets the page check below run.
		if(musicSource.clip != interfaceMusic || musicSource.isPlaying == false){

			// Music starts only on the start page or one of the three reward pages; in any other
			// state nothing changes.
			if(interfaces.State == ZG_Interface.StartPage || interfaces.State == ZG_Interface.RewardPage || interfaces.State == ZG_Interface.FinalRewardPage || interfaces.State == ZG_Interface.NegRewardPage){
				musicSource.clip = interfaceMusic;
				SoundsManager.Instance.musicClip = interfaceMusic;
				musicSource.volume = 0.7f;
				SoundsManager.Instance.PlayMusicSource(musicSource);
			}
		}
	}

	private void PlayClick(){
		logSource.clip = click;
		SoundsManager.Instance.PlaySource(logSource);
	}

	private void PlayEndGame(){
		jingleSource.clip = endGame;
		SoundsManager.Instance.PlaySource(jingleSource);
		// Update watches this flag and calls PlayMusic once the jingle source has stopped playing.
		gameEnded = true;
	}

	private void StopJingleSource(){
		jingleSource.Stop ();
	}

	private void StopMusic(){
		musicSource.Stop ();
	}

	private void FadeOutMusic(float _volumeToReach){
		initialMusicVolume = musicSource.volume;
		volumeToReach = _volumeToReach;
		fadeOutMusic = true;
		fadeInMusic = false;
	}

	private void FadeInMusic(float _volumeToReach){
		// A target above 1 means returning to the volume saved by the last FadeOutMusic, or 0.7 as
		// set in Awake.
		volumeToReach = _volumeToReach <= 1f ? _volumeToReach : initialMusicVolume;
		fadeInMusic = true;
		fadeOutMusic = false;
	}



	private void Awake () {
		musicSource = gameObject.AddComponent<AudioSource> ();
		musicSource.volume = 0.7f;
		musicSource.playOnAwake = false;
		musicSource.loop = true;

		bgSource = gameObject.AddComponent<AudioSource> ();
		bgSource.volume = 0.7f;
		bgSource.playOnAwake = false;
		bgSource.loop = true;
		
		logSource = gameObject.AddComponent<AudioSource> ();
		logSource.playOnAwake = false;
		logSource.volume = 1f;

		jingleSource = gameObject.AddComponent<AudioSource> ();
		jingleSource.playOnAwake = false;
		jingleSource.volume = 0.7f;

		fadeInMusic = false;
		fadeOutMusic = false;
		initialMusicVolume = musicSource.volume;
		volumeToReach = 0f;
	}

	private void Start () {
		interfaces = GameObject.FindGameObjectWithTag ("Interface").GetComponent <ZG_Interface>();
	}
	
	private void Update () {
		if (fadeOutMusic) {
			// Volume drops by one unit per second of master time, so 0.7 down to 0.2 takes about
			// half a second.
			musicSource.volume -= TimeManager.Instance.MasterSource.DeltaTime;
			if((musicSource.volume) <= volumeToReach){
				fadeOutMusic = false;
			}
		}

		if (fadeInMusic) {
			musicSource.volume += TimeManager.Instance.MasterSource.DeltaTime;
			if((musicSource.volume) >= volumeToReach){
				fadeInMusic = false;
				// Snaps to the target so the last step cannot leave the volume above it.
				musicSource.volume = volumeToReach;
			}
		}
		
		if(gameEnded == true && jingleSource.isPlaying == false){
			gameEnded = false;
			PlayMusic();
		}
	}
}
