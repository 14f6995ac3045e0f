/*
 * A GOHelper subclass that adds no behaviour of its own.
 */
using UnityEngine.UI;

public class LanguageViewController : GOHelper {

	// Use this for initialization
	public LanguageViewController() {

	}

	// Update is called once per frame
	void Update () {
	
	}
}
