/*
 * Finds the PackageManager on the main camera during Awake and keeps it next to an
 * Inspector-assigned ScrollRect.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.UI;
using IxreRia.Promo;

public class PackageViewController : MonoBehaviour {
    PackageManager pm;
    public ScrollRect scroll;

	void Start () {

    }

	void Awake(){
        pm = Camera.main.GetComponent<PackageManager>();
	}
		

  

	// Update is called once per frame
	void Update () {
		
	}
}
