/*
 * A GOHelper subclass exposing a Content object and no behaviour.
 */
using UnityEngine;

public class LeaderboardViewController : GOHelper  {
	public GameObject Content;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
