/*
 * Keeps a particle emitter on the track ahead of the player and ties particle speed to the
 * player's velocity. Awake caches the particle system, OnLevelStarted finds the track and the
 * player's components, and Update does nothing until then.
 */
using SBS.Math;
using UnityEngine;
public class SpaceParticles : MonoBehaviour
{
	protected Track track;

	protected VehicleTrackData trackData;

	protected PlayerKinematics kinematics;

	protected ParticleSystem ps;

	public bool isStarDust;

	public float playerSpeedFactor = 2f;

	private void OnStartGameplay()
	{
		ps.Play();
	}

	private void OnLevelStarted()
	{
		track = RacingManager.Instance.track;
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		trackData = player.GetComponent<VehicleTrackData>();
		kinematics = player.GetComponent<PlayerKinematics>();
	}

	private void Awake()
	{
		ps = gameObject.GetComponent<ParticleSystem>();
	}

	private void Start()
	{
	}

	private void Update()
	{
		if (null == track)
		{
			return;
		}
		// With velocity 10 and the default factor 2, particles start at speed 20.
		ps.startSpeed = kinematics.LinearVelocity * playerSpeedFactor;
		float leadDistance = 0f;
		if (kinematics.LinearVelocity > 0f)
		{
			leadDistance = 45f;
		}
		SBSVector3 pos;
		SBSVector3 dir;
		track.EvaluateAt(track.GetRootBranch(), trackData.TrackPosition + leadDistance, 0f, -1, out pos, out dir);
		transform.position = (Vector3)pos;
	}
}
