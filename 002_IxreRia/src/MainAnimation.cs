/*
 * Records the RectTransform's starting anchored position the first time it is enabled. Each enable
 * then picks a random point within left/right and down/up of that position. With isSub set, it
 * flips the horizontal scale over 0.2 s to face that point: 1 when the point lies left of the
 * current position, -1 otherwise.
 */
using UnityEngine;
using DG.Tweening;

public class MainAnimation : MonoBehaviour {

	public float left = 1;
	public float right = 1;

	public float up = 1;
	public float down = 1;

	private Vector3 initialPosition;

	public bool shouldFlip;
	public bool isLeft = true;

	private RectTransform rt;
	public bool isSub;

	private bool firstStart = true;

	// Use this for initialization
	void OnEnable() {
		if (!firstStart) {
			runTween ();
			return; }
		firstStart = false;

		rt = this.gameObject.GetComponent<RectTransform>();


		initialPosition = rt.anchoredPosition;

		runTween ();
	}

	void OnDisable() {
		// Kills tweens on the RectTransform so none keep running while disabled.
		DOTween.Kill(rt);
	}

	void runTween() {
		Vector3 nextVector = new Vector3(initialPosition.x + UnityEngine.Random.Range(-left,right),initialPosition.y + UnityEngine.Random.Range(-down,up),initialPosition.z);
		
		if(isSub){
			if(nextVector.x < rt.anchoredPosition.x) {
				rt.DOScale(new Vector3(1,1,1),.2f);
			} else {
				rt.DOScale(new Vector3(-1,1,1),.2f);
			}
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}
