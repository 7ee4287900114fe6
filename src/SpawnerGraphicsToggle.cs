/*
 * Debug helper that finds the Waypoint1 and SpawnPos children on Awake and, unless showGraphics is
 * set, disables their renderers to hide spawner markers.
 */
using SBS.Core;
using UnityEngine;
[AddComponentMenu("Zero Gravity/Debug Graphics/SpawnerGraphicsToggle")]
public class SpawnerGraphicsToggle : MonoBehaviour
{
	public bool showGraphics;

	private GameObject spawnPos;

	private GameObject waypoint;

	private void Awake()
	{
		FindChildren();
		if (!showGraphics)
		{
			HideChildren();
		}
	}

	private void FindChildren()
	{
		waypoint = transform.Find("Waypoint1").gameObject;
		Asserts.Assert(waypoint != null, "SpawnerGraphicsToggle - Could not find child with name \"Waypoint1\"");
		spawnPos = transform.Find("SpawnPos").gameObject;
		Asserts.Assert(spawnPos != null, "SpawnerGraphicsToggle - Could not find child with name \"SpawnPos\"");
	}

	private void HideChildren()
	{
		// Each child needs a Renderer; only rendering is turned off, so the objects and their
		// transforms stay active.
		waypoint.GetComponent<Renderer>().enabled = false;
		spawnPos.GetComponent<Renderer>().enabled = false;
	}
}
