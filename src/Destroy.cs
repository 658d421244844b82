/*
 * Finds the scene object named "Music" on Awake and destroys it when StopMusic is called.
 */
using UnityEngine;

public class Destroy : MonoBehaviour {

	GameObject obj;

	private void Awake()
	{
		obj = GameObject.Find("Music");
	}

	public void StopMusic () {
		Destroy(obj);
	}
}
