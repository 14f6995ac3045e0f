/*
 * Runs a feedback popup: on a "BadRateSubmit" click it checks that name, email and message are
 * filled, then posts them to a support endpoint with device, app version, language and level
 * counts, plus the star count for ratings. Awake subscribes to the game controller's click
 * delegate and reads its starting rating once. OnEnable clears the fields each time the popup
 * opens, and OnDisable resets that rating to zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using UnityEngine.UI;

public class BadRateController : MonoBehaviour {
		public List<Image> Stars;
		public Sprite emptyStar;
		public Sprite filledStar;
		public Sprite normalImage;
		public Sprite redImage;
		public InputField Name;
		public InputField Email;
		public InputField Suggestion;
		public BadRateType TheType;

		public enum BadRateType {
				Rate,
				Problem,
				Suggestion
		}

		private int NumStars;
		private GameControl gameControl;


		private void Awake() {
				gameControl = Camera.main.GetComponent<GameControl>();
				gameControl.ClickityActionDelgate += Clickity;
				Initialize(gameControl.StartRating);
		}

		private void OnDisable() {
				gameControl.StartRating = 0;
		}

		private void OnEnable() {
				Suggestion.text = string.Empty;
				Email.text = string.Empty;
				Name.text = string.Empty;
		}

		private void Initialize(int numStars) {
				// A zero rating leaves the stars and NumStars unchanged; with a rating of 3 and
				// five images, indices 0–2 get the filled sprite and 3–4 the empty one.
				if (Stars == null || gameControl.StartRating == 0) {
						return;
				}
				NumStars = numStars;

				for (int i = 0; i < Stars.Count; i++) {
						Stars[i].sprite = i < NumStars ? filledStar : emptyStar;
				}
		}

		private void Clickity(string click) {
				switch (click) {
						case "BadRateSubmit":
								Debug.Log("we are here --->");
								// Each empty field gets the red background and each filled one the
								// normal background, so earlier red marks clear once a field is
								// corrected.
								Name.image.sprite = (Name.text.Length == 0) ? redImage : normalImage;
								Email.image.sprite = (Email.text.Length == 0) ? redImage : normalImage;
								Suggestion.image.sprite = (Suggestion.text.Length == 0) ? redImage : normalImage;

								// Sending only happens when all three fields hold text; otherwise
								// the popup stays open with the red marks.
								if (Suggestion.text.Length > 0 && Email.text.Length > 0 && Name.text.Length > 0){
										Debug.Log("let's send this---->");
										sendEmail();
								}
								break;
				}
		}

		public void sendEmail (){
				// Unity's object test is false once this component is destroyed, and the coroutine
				// runs on this component.
				if(this){
						StartCoroutine(sendEmail2Coroutine());
				}
		}

		IEnumerator sendEmail2Coroutine() {

				// The body is built as JSON text by hand; every value is percent-encoded first, so
				// quotes or newlines typed by the player become escapes such as %22 and cannot
				// break the string quoting.
				string varBody = "{";
				varBody += "\n\"body\":\"" + System.Uri.EscapeDataString(Suggestion.text) + "\",";
				varBody += "\n\"build\":\"" + System.Uri.EscapeDataString(SystemInfo.operatingSystem) + "\",";

				varBody += "\n\"model\":\"" + System.Uri.EscapeDataString(SystemInfo.deviceModel) + "\",";
				varBody += "\n\"uuid\":\"" + System.Uri.EscapeDataString(GameModel.instance.DeviceID) + "\",";
				varBody += "\n\"apensarversion\":\"" + System.Uri.EscapeDataString(Application.version) + "\",";
				varBody += "\n\"languagePhone\":\"" + System.Uri.EscapeDataString(Application.systemLanguage.ToString()) + "\",";
				varBody += "\n\"languageGame\":\"" + System.Uri.EscapeDataString(GameModel.instance.Language) + "\",";

				// Only the Rate type carries the star count, and each type gets its own caseType
				// and subject label.
				if (TheType == BadRateType.Rate) {
						varBody += "\n\"rating\":\"" + System.Uri.EscapeDataString("" + NumStars) + "\",";
				}
				if (TheType == BadRateType.Problem) {
						varBody += "\n\"caseType\":\"" + System.Uri.EscapeDataString("Reportar_un_problema") + "\",";
						varBody += "\n\"subject\":\"" + System.Uri.EscapeDataString("Reportar_un_problema") + "\",";

				}
				else if (TheType == BadRateType.Suggestion) {
						varBody += "\n\"caseType\":\"" + System.Uri.EscapeDataString("Sugerencias") + "\",";
						varBody += "\n\"subject\":\"" + System.Uri.EscapeDataString("Sugerencias") + "\",";

				}
				else if (TheType == BadRateType.Rate) {
						varBody += "\n\"caseType\":\"" + System.Uri.EscapeDataString("Valoración") + "\",";
						varBody += "\n\"subject\":\"" + System.Uri.EscapeDataString("Valoración") + "\",";
				}

				varBody += "\n\"sender\":\"" + System.Uri.EscapeDataString(Email.text) + "\",";
				varBody += "\n\"es_levelnumber\":\"" + System.Uri.EscapeDataString(""+GameModel.instance.TotalSpanishLevels) + "\",";
				varBody += "\n\"en_levelnumber\":\"" + System.Uri.EscapeDataString(""+GameModel.instance.TotalEnglishLevels) + "\",";
				varBody += "\n\"it_levelnumber\":\"" + System.Uri.EscapeDataString(""+GameModel.instance.TotalItalianLevels) + "\",";
				varBody += "\n\"pt_levelnumber\":\"" + System.Uri.EscapeDataString(""+GameModel.instance.TotalPortugueseLevels) + "\",";
				// The last field has no trailing comma, so the closing brace below yields a valid
				// object.
				varBody += "\n\"fr_levelnumber\":\"" + System.Uri.EscapeDataString(""+GameModel.instance.TotalFrenchLevels) + "\"";

				if (varBody[varBody.Length - 1] == '\'') {
						varBody = varBody.Substring(0, varBody.Length - 1);
				}

				varBody += "}";

				Debug.Log(varBody);

				string api="http://app.example/emailv2?ApiKey=YOUR_API_KEY";

				var headers = new Dictionary<string, string>();
				headers["Content-Type"]="application/json";

				// POST
				UTF8Encoding encoding = new UTF8Encoding();
				// Passing a body makes WWW send a POST; the coroutine waits until it finishes,
				// logs the reply and then closes every popup. A failed send keeps the popup open
				// with what was typed, so it can be sent again.
				using WWW www = new WWW(api, encoding.GetBytes(varBody), headers);
				yield return www;
				Debug.Log(www.text);
				if (www.error != null) {
						ToastController.instance.Pop("no_internet");
						yield break;
				}
				gameControl.closeAllPopups();
		}
}
