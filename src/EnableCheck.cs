/*
 * Unity component whose Start, Update and OnEnable hooks have empty bodies.
 */
using UnityEngine;

public class EnableCheck : MonoBehaviour
{

	void Start()
	{

	}

	void Update()
	{

	}

	void OnEnable()
	{

	}


}
