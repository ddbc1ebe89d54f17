using UnityEngine;
using System.Collections;

public class CoroutineTest2 : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	}

	// Update is called once per frame
	void Update () 
	{
	}

	/// <summary>
	/// Each call starts its own coroutine, logging Time.time before and after a one-second scaled
	/// wait.
	/// </summary>
	public void StartCoroutineTest()
	{
		StartCoroutine(_TestC(1f));
	}

	IEnumerator _TestC(float wait)
	{
		Debug.Log (gameObject.name + " Start Co : " + Time.time);
		yield return new WaitForSeconds (wait);
		Debug.Log (gameObject.name + " End Co : " + Time.time);
	}
}
