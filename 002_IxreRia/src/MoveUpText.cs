/*
 * Keeps an input field visible above the Android soft keyboard. LateUpdate measures the keyboard
 * and lifts the field to that height plus twice its child's height. It also moves a blur image and
 * the field just after Sibling in the hierarchy. Once focus or the keyboard goes away, the
 * original position returns and the blur hides. When NoWhitespace is set, typing is limited to 10
 * lowercase a–z letters, and accents are stripped first. RectTransformExtension converts a
 * RectTransform to a screen rect with a top-left origin.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;
using System.Globalization;
using System.Collections.Generic;

public class MoveUpText : MonoBehaviour {
	public bool NoWhitespace = true;
	
	public UnityEngine.UI.Image BlurImage;
	public UnityEngine.Transform Sibling;
	public Canvas canvas;
	public RectTransform rectTransform;
	public Vector2 originalPosition;
	public Vector2 originalScreenPosition;
	public bool Active {
		get {
			return this.gameObject.activeSelf;
		}
		set {
			this.gameObject.SetActive(value);
		}
	}

	private UnityEngine.UI.InputField inputField;

	public bool InputChanged;

	public void Awake() {
		rectTransform = GetComponent<RectTransform>();

		originalPosition  = rectTransform.anchoredPosition;

		inputField = GetComponent<UnityEngine.UI.InputField>();

		if(NoWhitespace) {
			inputField.onValidateInput += delegate(string input, int charIndex, char addedChar) { return MyValidate(addedChar); };
		}
	}

	void OnEnable(){

	}

	/// <summary>
	/// Returning '\0' rejects the character. For example, 'É' becomes "é", and stripping the accent
	/// leaves 'e'. Spaces, digits and anything typed after 10 characters are rejected.
	/// </summary>
	private char MyValidate(char charToValidate){
		if(inputField.text.Length == 10){
			charToValidate = '\0';
		}
		else if(charToValidate == ' ')
		{
			charToValidate = '\0';
		}
		else 
		{

			charToValidate = RemoveDiacritics(charToValidate.ToString().ToLower())[0];
			if(charToValidate < 'a' || charToValidate > 'z'){
				charToValidate = '\0';
			}
		}
		return charToValidate;
	}
	public RectTransform childRectTransform;

	IEnumerator SelectDelayer() {
		yield return new WaitForSeconds(.2f);

		KeyboardHeight();
	}

	/// <summary>
	/// Asks the Android activity's view for its visible frame. The screen height minus that frame's
	/// height is the keyboard height in pixels, so this only runs on Android.
	/// </summary>
	int KeyboardHeight(){
		using(var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			using(var player = activity.Get<AndroidJavaObject>("mUnityPlayer"))
			using(var view = player.Call<AndroidJavaObject>("getView"))
			using(var rect = new AndroidJavaObject("android.graphics.Rect"))
			{
				view.Call("getWindowVisibleDisplayFrame", rect);
				return Screen.height - rect.Call<int>("height");
				
			}
		}
	}
		
	void LateUpdate() {
		if (inputField.isFocused == true && TouchScreenKeyboard.visible == true){
			Debug.Log ("Keyboard Height " + TouchScreenKeyboard.area.height);

			float keyboardHeight = KeyboardHeight ();
			// The keyboard's share of the canvas's pixel height is rescaled to canvas units. For
			// example, an 800 px keyboard on a 2000 px canvas 1920 units tall, with a 50-unit
			// child, gives 768 + 100 = 868.
			float ratio = keyboardHeight/ canvas.pixelRect.height;

			if(keyboardHeight > 0){

				// The sibling order changes once per keyboard opening. InputChanged stops it
				// repeating every frame.
				if(InputChanged == false){
					int myIndex = Sibling.GetSiblingIndex ();
					BlurImage.transform.SetSiblingIndex(myIndex + 1);
					this.transform.SetSiblingIndex (myIndex + 2);
				}


				InputChanged = true;

				float newStringHeight = ratio * canvas.GetComponent<RectTransform> ().sizeDelta.y + Math.Abs(childRectTransform.offsetMax.y - childRectTransform.offsetMin.y)*2; 

				Vector2 v = originalPosition;

				// Skips the move when the original y already equals the target in whole units.
				if((int)v.y == (int)newStringHeight) {
					return;
				}
				v.y = newStringHeight;
				rectTransform.anchoredPosition = (v);

				BlurImage.gameObject.SetActive(true);
							
			}else {
				rectTransform.anchoredPosition = (originalPosition);

				InputChanged = false;
			}
		} else {
			rectTransform.anchoredPosition = (originalPosition);

			InputChanged = false;
			BlurImage.gameObject.SetActive(false);
		}
	}
	
	private static string RemoveDiacritics(string text)
	{
		// FormD splits accented letters into base letter plus combining mark. The marks are
		// dropped and the rest recomposed with FormC.
		var normalizedString = text.Normalize(NormalizationForm.FormD);
		var stringBuilder = new StringBuilder();
		
		foreach (var c in normalizedString)
		{
			var unicodeCategory = CharUnicodeInfo.GetUnicodeCategory(c);
			if (unicodeCategory != UnicodeCategory.NonSpacingMark)
			{
				stringBuilder.Append(c);
			}
		}
		
		return stringBuilder.ToString().Normalize(NormalizationForm.FormC);
	}
}

public static class RectTransformExtension {
	public static Rect GetScreenRect(this RectTransform rectTransform, Canvas canvas)
	{
		Vector3[] corners = new Vector3[4];
		Vector3[] screenCorners = new Vector3[2];
		
		rectTransform.GetWorldCorners(corners);
		
		if (canvas.renderMode == RenderMode.ScreenSpaceCamera || canvas.renderMode == RenderMode.WorldSpace)
		{
			// Index 1 is the top-left world corner and index 3 the bottom-right. Screen-space
			// camera and world-space canvases project them through the canvas camera.
			screenCorners[0] = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, corners[1]);
			screenCorners[1] = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, corners[3]);
		}
		else
		{
			screenCorners[0] = RectTransformUtility.WorldToScreenPoint(null, corners[1]);
			screenCorners[1] = RectTransformUtility.WorldToScreenPoint(null, corners[3]);
		}

		// Flips y so the origin is the top of the screen. The rect then runs from the top-left
		// corner with positive width and height.
		screenCorners[0].y = Screen.height - screenCorners[0].y;
		screenCorners[1].y = Screen.height - screenCorners[1].y;

		return new Rect(screenCorners[0], screenCorners[1] - screenCorners[0]);
	}
}
