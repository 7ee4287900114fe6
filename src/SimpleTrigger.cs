/*
 * Forwards trigger entries by colliders whose name contains "PlayerGO" to an optional target,
 * passing the collider and this object's name so the receiver can tell triggers apart.
 */
using System;
using UnityEngine;
[AddComponentMenu("Zero Gravity/SimpleTrigger")]
public class SimpleTrigger : MonoBehaviour
{
	public struct TriggerData
	{
		public Collider other;

		public string triggerName;
	}

	public GameObject sendMsgTo;

	private void OnTriggerEnter(Collider other)
	{
		if (!other.name.Contains("PlayerGO"))
		{
			return;
		}
		if (sendMsgTo != null)
		{
			TriggerData triggerData = default(TriggerData);
			triggerData.other = other;
			triggerData.triggerName = transform.name;
			// DontRequireReceiver lets the target lack an OnChildTriggerEnter handler without an
			// error.
			sendMsgTo.SendMessage("OnChildTriggerEnter", triggerData, SendMessageOptions.DontRequireReceiver);
		}
	}
}
