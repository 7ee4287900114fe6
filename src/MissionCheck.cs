/*
 * Shows exactly one of two side-panel markers: done_ok when completed, done_failed otherwise.
 */
using UnityEngine;

public class MissionCheck : MonoBehaviour {

	public GameObject done_failed;
	public GameObject done_ok;

	/// 设置侧栏 数字还是对号 标志
	public void SetSideMissionCompleted(bool bCompleted)
	{
        done_ok.SetActive(bCompleted);
        done_failed.SetActive(!bCompleted);
	}
}
