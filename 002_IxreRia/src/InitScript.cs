/*
 * Starts loading the "Loading" scene asynchronously at startup.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class InitScript : MonoBehaviour {

	void Start () {
		SceneManager.LoadSceneAsync ("Loading");
	}
	
	void Update () {
		
	}
}
