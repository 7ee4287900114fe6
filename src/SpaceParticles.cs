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
		GameObject gameObject = GameObject.FindGameObjectWithTag("Player");
		trackData = gameObject.GetComponent<VehicleTrackData>();
		kinematics = gameObject.GetComponent<PlayerKinematics>();
	}

	private void Awake()
	{
		ps = base.gameObject.GetComponent<ParticleSystem>();
	}

	private void Start()
	{
	}

	private void Update()
	{
		// track is set only in OnLevelStarted, so nothing moves before the level starts.
		if (null == track)
		{
			return;
		}
		ps.startSpeed = kinematics.LinearVelocity * playerSpeedFactor;
		float num = 0f;
		if (kinematics.LinearVelocity > 0f)
		{
			// Leads the player by 45 only while moving forward; otherwise it sits at the player's
			// track position.
			num = 45f;
		}
		SBSVector3 pos;
		SBSVector3 dir;
		track.EvaluateAt(track.GetRootBranch(), trackData.TrackPosition + num, 0f, -1, out pos, out dir);
		base.transform.position = (Vector3)pos;
	}
}
