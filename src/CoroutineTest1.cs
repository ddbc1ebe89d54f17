/*
 * Logs a coroutine's start and end times one second apart, started here while "a" is held, on
 * CoroutineTest2 b while "b" is held, or on any collider entering this trigger.
 */
using UnityEngine;
using System.Collections;

public class CoroutineTest1 : MonoBehaviour 
{
	public CoroutineTest2 b;

	// Use this for initialization
	void Start () 
	{
	}

	// Update is called once per frame
	void Update () 
	{
		// GetKey stays true every frame the key is held, so a new coroutine starts each frame.
		if (Input.GetKey("a"))
		{
			StartCoroutineTest ();
		}

		if (Input.GetKey("b"))
		{
			b.StartCoroutineTest ();
		}
	}

	void OnTriggerEnter(Collider c){
		c.gameObject.GetComponent<CoroutineTest2> ().StartCoroutineTest ();
	}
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
