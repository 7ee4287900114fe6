/*
 * Plays in-game audio on six dedicated AudioSources and a pool of three for short game sounds, all
 * added to this GameObject in Awake. Four 3D sources on separate GameObjects handle positioned
 * effects. Each playback sets a clip on a source and hands that source to SoundsManager.Instance.
 * A pooled request takes the first idle source and is dropped when all are busy. Update runs the
 * music and animation fades on TimeManager master time and reads gameManager, which Start looks up
 * by tag, so Update relies on Start having run.
 */
using UnityEngine;

public class ZG_SoundsManager : MonoBehaviour
{

	public AudioClip sideMissionCompleted;
	public AudioClip sideMissionFailed;
	public AudioClip bonusMoney;
	public AudioClip bonusEnergy;
	public AudioClip bonusWeapon;
	public AudioClip posJingle;
	public AudioClip negJingle;
	public AudioClip ingameMusic;
	public AudioClip ready;
	public AudioClip go;
	public AudioClip kamikazePass;
	public AudioClip[] explosions;

	//Sorgenti audio
	protected AudioSource musicSource;
	protected AudioSource ambientSource;
	protected AudioSource jingleSource;
	protected AudioSource bonusSource;
	protected AudioSource animationsSource;
	protected AudioSource missionSource;
	
	//Sorgente audio multiple
	protected AudioSource[] gameSoundsSources; 
	/// <summary>
	/// Size of the game-sound pool, so at most this many pooled sounds play at once.
	/// </summary>
	protected int gameSourcesNumber = 3;

	protected float fadeSource;
	protected float fadeTarget;
	protected float bgStartPitch;
	protected float loudTimer;
	protected float loudInterval;
	protected bool ingameSoundsEnabled;

	protected ZG_Interface fkInterface;
	protected ZG_GameManager gameManager;

	//Variabili per volume fadein/fadeout musica
	protected bool fadeIntro;
	protected bool fadeOutMusic;
	protected bool fadeInMusic;
	protected float volumeToReach;
	protected float initialMusicVolume;
	protected bool fadeOutSuperRunAnimation;

	protected float fadeStartTime = -1f;

	
	protected bool firstTime = true;
	
	public enum AmbientSound
	{
		Rain
	}										

	/// <summary>
	/// Base music volume shared by Awake, OnReset and PlayIngameMusic, so changing it changes all
	/// three.
	/// </summary>
	protected float musicSourceVolume = 0.7f;

	private void CheatMusicVolumeOff(){
		musicSource.volume = 0;
	}	
	
	/// <summary>
	/// Restores the volumes of five sources; animationsSource and the pooled and effect sources
	/// keep their current volume.
	/// </summary>
	private void OnReset() {
		musicSource.volume = musicSourceVolume;
		ambientSource.volume = 0.35f;
		bonusSource.volume = 0.7f;
		jingleSource.volume = 0.55f;
		missionSource.volume = 1;
	}
	
	private void FadeOutMusic(float _volumeToReach){
		initialMusicVolume = musicSource.volume;
		volumeToReach = _volumeToReach;
		fadeOutMusic = true;
		fadeInMusic = false;
	}
	
	private void FadeInMusic(float _volumeToReach){
		// Values above 1 select the volume saved by the last FadeOutMusic, or musicSourceVolume as
		// set in Awake.
		volumeToReach = _volumeToReach <= 1 ? _volumeToReach : initialMusicVolume;
		fadeInMusic = true;
		fadeOutMusic = false;
	}
	
	private void OnBonusHit (Bonus.BonusTypes bonusType) {
		// The three weapon bonuses share one clip; a type with no case keeps the clip bonusSource
		// already held, and that clip is played.
		switch (bonusType) {
			case Bonus.BonusTypes.money:
				bonusSource.clip = bonusMoney;
				break;
			case Bonus.BonusTypes.laser:
			case Bonus.BonusTypes.machineGun:
			case Bonus.BonusTypes.bomb:
				bonusSource.clip = bonusWeapon;
				break;
			case Bonus.BonusTypes.energy:
				bonusSource.clip = bonusEnergy;
				break;
		}
		
		SoundsManager.Instance.PlaySource(bonusSource);
	}

	private void PlaySideMissionCompleted () {
		missionSource.clip = sideMissionCompleted;
		SoundsManager.Instance.PlaySource(missionSource);
	}
	
	private void PlaySideMissionFailed () {
		missionSource.clip = sideMissionFailed;
		SoundsManager.Instance.PlaySource(missionSource);
	}

	private void PlayAmbientSounds () {
	}

	private void OnFinished () {
		// Music fades to silence while the jingle plays on its own source, so the two overlap
		// during the fade.
		FadeOutMusic (0);
		PlayPosJingle ();
	}
	
	private void OnDead () {
		FadeOutMusic (0);
		PlayNegJingle ();
	
	}
	
	/// <summary>
	/// Linear scan that returns the first source not playing, or null when every source is busy, so
	/// callers must check for null.
	/// </summary>
	public AudioSource FreeAudioSource(AudioSource[] sources)
	{
		for (int a =0;a < sources.Length;a++)
		{
			if (sources[a].isPlaying == false)
			{
				return sources[a];
			}
		}
		return null;
	}


	private void PlayPosJingle () {
		jingleSource.clip = posJingle;
		SoundsManager.Instance.PlaySource(jingleSource);
	}
	
	private void PlayNegJingle () {
		jingleSource.clip = negJingle;
		SoundsManager.Instance.PlaySource(jingleSource);
	}
	
	private AudioSource PlayGameSound (AudioClip gameClip) {
		AudioSource source = FreeAudioSource(gameSoundsSources);
		// With no idle source the sound is skipped and null is returned to the caller.
		if (source != null) {
			source.clip = gameClip;
			SoundsManager.Instance.PlaySource(source);
		}

		return source;
	}

	public enum GeneralGameSounds
	{
		hurry_up,
		ready,
		go
	}

	private void PlayGeneralGameSound (GeneralGameSounds soundType)
	{
		AudioSource source = FreeAudioSource(gameSoundsSources);
		if (source != null) {
			switch (soundType) {
			case GeneralGameSounds.ready:
				source.clip = ready;		
				break;
			case GeneralGameSounds.go:
				source.clip = go;		
				break;		
		}
			
			SoundsManager.Instance.PlaySource(source);
		}
	}

	public enum EffectType {
		explosion
	}

	/// <summary>
	/// Carries the position and kind of an effect sound; PlayEffectSound reads both fields.
	/// </summary>
	public class EffectData {
		public EffectData (Vector3 p, EffectType et) {
			pos3D = p;
			eType = et;
		}

		public Vector3 pos3D;
		public EffectType eType;
	}

	protected int effectSoundsNum = 4;

	protected GameObject[] effectSounds;
	protected AudioSource[] effectSources;

	private void PlayEffectSound (EffectData eData) {
		AudioSource source = GetUnusedEffectSource ();
		if (source != null) {
			switch (eData.eType) {
				case EffectType.explosion:
					// Moving the source's own GameObject places the sound in the world, which is
					// why effect sources are fully 3D.
					source.gameObject.transform.position = eData.pos3D;
					// Random.Range with int arguments excludes the upper bound, so any index from
					// 0 to Length - 1 can be picked.
					source.clip = explosions[ UnityEngine.Random.Range(0, explosions.Length) ];
					break;
			}
			
			SoundsManager.Instance.PlaySource(source);
		}
	}

	/// <summary>
	/// Uses the same first-idle rule as FreeAudioSource, applied to the effect pool, and returns
	/// null when all four sources are busy.
	/// </summary>
	private AudioSource GetUnusedEffectSource () {
		foreach (var e in effectSources) {
			if (!e.isPlaying)
				return e;
		}

		return null;
	}

	/// <summary>
	/// Stops only the music, animation and ambient sources; the jingle, bonus, mission, pooled and
	/// effect sources keep playing.
	/// </summary>
	private void StopAllSources(){
		musicSource.Stop();
		animationsSource.Stop();
		ambientSource.Stop();
	}
	
	private void StopAmbientSounds(){
		ambientSource.Stop();
	}

	private void PlayIngameMusic() {

		musicSource.volume = musicSourceVolume;
		musicSource.clip = ingameMusic;
		// The clip is also recorded on SoundsManager.Instance before the source is handed to it.
		SoundsManager.Instance.musicClip = ingameMusic;
		SoundsManager.Instance.PlayMusicSource(musicSource);
	}

	private void FadeOutAnimationSounds(){
		fadeOutSuperRunAnimation = true;
	}

	public AudioSource PlayKamikazePass () {
		return PlayGameSound (kamikazePass);
	}

	private void Awake ()
	{//Inizializzo le sorgenti audio
		musicSource = gameObject.AddComponent <AudioSource> ();
		musicSource.volume = musicSourceVolume;
		musicSource.playOnAwake = false;
		musicSource.loop = true;
		
		ambientSource = gameObject.AddComponent <AudioSource> ();
		ambientSource.playOnAwake = false;
		ambientSource.loop = true;
		ambientSource.volume = 0.7f;

		animationsSource = gameObject.AddComponent <AudioSource> ();
		animationsSource.volume = 0.7f;
		animationsSource.playOnAwake = false;
		animationsSource.loop = false;
		
		missionSource = gameObject.AddComponent <AudioSource> ();
		missionSource.volume = 1;
		missionSource.playOnAwake = false;
		missionSource.loop = false;
		
		
		bonusSource = gameObject.AddComponent <AudioSource> ();
		bonusSource.volume = 0.7f;
		bonusSource.playOnAwake = false;
		bonusSource.loop = false;
		
		jingleSource = gameObject.AddComponent <AudioSource> ();
		jingleSource.volume = 0.7f;
		jingleSource.playOnAwake = false;
		jingleSource.loop = false;
		
		// -1 is also the value ResetTimer writes.
		loudTimer = -1;
		loudInterval = 20;

		gameSoundsSources = new AudioSource[gameSourcesNumber];		
		for (int a = 0; a < gameSoundsSources.Length; a++) {
			gameSoundsSources [a] = gameObject.AddComponent <AudioSource> ();
			gameSoundsSources [a].playOnAwake = false;			
			gameSoundsSources [a].volume = 1;
			gameSoundsSources [a].loop = false;
		}

		fadeInMusic = false;
		fadeOutMusic = false;
		initialMusicVolume = musicSource.volume;
		volumeToReach = 0f;

		effectSounds = new GameObject[effectSoundsNum];
		effectSources = new AudioSource[effectSoundsNum];
		for (int a = 0; a < effectSoundsNum; a++) {
			// Each effect source gets its own GameObject so that it can be positioned
			// independently of this manager.
			effectSounds [a] = new GameObject ();
			effectSounds [a].name = "EffectSound" + a.ToString ();

			effectSources [a] = effectSounds [a].AddComponent <AudioSource> ();
			effectSources [a].volume = 1;
			effectSources [a].playOnAwake = false;
			effectSources [a].loop = false;
			// A minDistance of 3 keeps the sound at full volume within 3 units, and spatialBlend 1
			// makes the source fully 3D.
			effectSources [a].minDistance = 3f;
			effectSources [a].spatialBlend = 1f;
		}

	}
	
	private void EnableIngameSounds (bool state) {
		ingameSoundsEnabled = state;
	}

	private void FadeIntro () {
		fadeIntro = true;
	}
	
	private void Start ()
	{
		gameManager = GameObject.FindGameObjectWithTag ("GameManagers").GetComponent <ZG_GameManager> ();
		fkInterface = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<ZG_Interface>();
	}

	private void Update ()
	{ 	float currentTime = TimeManager.Instance.MasterSource.TotalTime;
		float deltaTime = TimeManager.Instance.MasterSource.DeltaTime;

		if (fadeOutMusic) {
			// Music fades at 1.5 units per second, so 0.7 down to 0 takes about 0.47 s. Unity
			// clamps AudioSource volume to the 0 to 1 range, so a target of 0 is still reached.
			musicSource.volume -= deltaTime * 1.5f;
			if((musicSource.volume) <= volumeToReach){
				fadeOutMusic = false;
			}
		}

		if (fadeInMusic) {
			musicSource.volume += deltaTime * 1.5f;
			if((musicSource.volume) >= volumeToReach){
				fadeInMusic = false;
				musicSource.volume = volumeToReach;
			}
		}

		if(fadeOutSuperRunAnimation == true){
			// The animation source fades at one unit per second until it is silent, and this code
			// never raises its volume again.
			animationsSource.volume -= deltaTime * 1;
			if(animationsSource.volume <= 0f){
				fadeOutSuperRunAnimation = false;
			}
		}

		if (gameManager.GameState == ZG_GameManager.GameStates.gameOver) {
			return;
		}
	}

	private void ResetTimer(){
		loudTimer = -1;
	}
}
