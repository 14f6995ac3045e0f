/*
 * Caches a UI object's Canvas, Button, CanvasGroup, RectTransform and starting anchored position
 * in Awake, and points any Canvas at GameModel's BlurCamera.
 */
using UnityEngine;
using UnityEngine.UI;

public class GOHelper : MonoBehaviour {

	public CanvasGroup canvasGroup;
	public RectTransform rectTransform;
	public Vector2 originalPosition;
	public Canvas canvas;

	public GOHelper Wrapper;

	public Button button;

	public TransitionsEnum TransitionIn;
	public TransitionsEnum TransitionOut;
	public bool NeedsFade;
	public bool ShouldTimelineStack;

	/// <summary>
	/// Setting Active toggles only the object and, unlike SetActive, does not reassign the canvas
	/// camera.
	/// </summary>
	public bool Active {
		get {
			return gameObject.activeSelf;
		} set {
			gameObject.SetActive (value);
		}
	}

	public void SetActive(bool isTrue) {
		if (canvas != null)
			canvas.worldCamera = GameModel.instance.BlurCamera;
		gameObject.SetActive (isTrue);
	}

	void Awake() {
		canvas = GetComponent<Canvas>();
		if (canvas != null)
			canvas.worldCamera = GameModel.instance.BlurCamera;
		button = GetComponent<Button> ();
		canvasGroup = GetComponent<CanvasGroup> ();
		rectTransform = GetComponent<RectTransform> ();
		// Awake requires a RectTransform here and throws without one.
		originalPosition = rectTransform.anchoredPosition;
	}
}
