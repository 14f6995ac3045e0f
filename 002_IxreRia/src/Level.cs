/*
 * Drives one word-guessing level. GetLevel or GetLevelGif loads the word, builds the answer slots
 * and a scrambled keyboard, then restores saved hint reveals. Key presses and hints drop letters
 * into the visible slots (UsedAnswers), and checkStatus moves the game into a win state once every
 * slot matches. Revealed positions are kept as 0/1 flags in AnswerArr and saved under the level's
 * filePrefix plus "answer". BuildAnswer must run before any slot-indexed method, because it fills
 * UsedAnswers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Level : MonoBehaviour {
	private GameControl gameControl;


	/// <summary>
	/// Holds one flag per answer position: 1 means a hint revealed that letter. The flags are
	/// serialized per level, so reveals survive a restart.
	/// </summary>
	public int[] AnswerArr;

	public KeyboardClick[] keys;
	public AnswerPad Answers;

	public delegate void PreloadLoaded();
	public PreloadLoaded PreloadLoadedDelgate;

	/// <summary>
	/// Every AnswerButtons slot on the pad, filled in Awake. UsedAnswers is the subset that
	/// BuildAnswer marks as shown.
	/// </summary>
	public List<AnswerButtons> answers = new List<AnswerButtons>();
	public List<AnswerButtons> UsedAnswers;

	public GameObject KeyboardThirdRow;
	public GameObject AnswerSecondRow;

	public string keyboard = "aguakoidusidvf";
	public string answer = "agua";
	public int NumKeysToUse = 14;

	public string answerNoSpace = "agua";

	public RectTransform AnswerBox;

	private int iter;

	/// <summary>
	/// A default subscriber, so PreloadLoadedDelgate is never null when GetLevel invokes it.
	/// </summary>
	void del () {
		Debug.Log ("PreloadLoadedDelgate");
	}

	void Awake () {
		for(int j = 0; j < Answers.answers.Length; j++){
			answers.Add(Answers.answers[j].GetComponent<AnswerButtons>());
		}

		PreloadLoadedDelgate += del;
	}


	public void ClearPad (bool isLeft) {
		Debug.Log ("BACON");
		StartCoroutine (ClearPadEnumerator(isLeft));
	}

	IEnumerator ClearPadEnumerator(bool isLeft){
		// When isLeft is set, slots empty from the last to the first, otherwise from the first to
		// the last, 15 ms apart.
		if(isLeft) {
			for(int j = answerNoSpace.Length - 1; j >= 0; j--){
				UsedAnswers[j].clickity(false);
				yield return new WaitForSeconds(0.015f);
			}
		}
		else {
			for(int j = 0; j < answerNoSpace.Length; j++){
				UsedAnswers[j].clickity(false);
				yield return new WaitForSeconds(0.015f);
			}
		}
	}

	public void ToggleAnswersGameObject(bool isActive){
		for(int j = 0; j < UsedAnswers.Count; j++){
			UsedAnswers[j].gameObject.SetActive(isActive);
		}
	}

	public bool clickKeyboard(KeyboardClick key) {
		// The first slot in order that accepts the key's letter takes it. Returns false when no
		// slot takes it.
		for(int j = 0; j < answerNoSpace.Length; j++){
			if (UsedAnswers[j].addLetter (key, false)) {
				checkStatus();
				return true;
			}
		}

		return false;
	}

	public void checkStatus() {
		bool isGood = true;
		for(int j = 0; j < answerNoSpace.Length; j++){
			// While any slot is still empty, the answer is shown as not wrong and no win is
			// checked.
			if (UsedAnswers[j].isOpen) {
				setAnswerState(true);
				return;
			}

			// The comparison ignores case. For example, slot "A" matches the answer letter 'a'.
			if(UsedAnswers[j].letter.ToLower() != answerNoSpace[j].ToString().ToLower()) {
				isGood = false;
			}
		}

		setAnswerState(isGood);

		if (isGood) {
			// Outside the Playing state a full match counts as a daily win. Saved reveals are kept
			// in that case.
			if(gameControl.GameState == GameStateEnum.Playing) {
				// Removes the saved reveal flags before the win, so a replay of this level starts
				// clean.
				deleteKeyboard();
				gameControl.GameState = GameStateEnum.ShouldWin;
				GameInfo.RemoveImages(GameModel.instance.gameInfo);
			} else {
				gameControl.GameState = GameStateEnum.ShouldWinDaily;
			}
		}
	}

	private void setAnswerState(bool isGood) {
		if(!isGood && gameControl.FirstWrong) {
			gameControl.ShowFirstWrong();
		}

		for(int j = 0; j < answerNoSpace.Length; j++){
			UsedAnswers[j].setWrong(isGood);
		}
	}

	// Use this for initialization
	void Start () {
		gameControl = Camera.main.GetComponent<GameControl>();
	}

	private void loadSavedKeyboard(){
		StartCoroutine(loadSavedKeyboardEnum());
	}

	/// <summary>
	/// Waits 0.1 s before restoring, then replays each saved flag through runRevealOne(int). Only
	/// level types 0 and 7 restore reveals. When nothing is stored, the flags are zeroed to the
	/// word's length.
	/// </summary>
	IEnumerator loadSavedKeyboardEnum(){
		yield return new WaitForSeconds(0.1f);

		try {
			if(RSManager.ContainsKey(GameModel.instance.gameInfo.filePrefix + "answer")){
				Debug.Log("GIF " + GameModel.instance.gameInfo.filePrefix + "answer");

				// A failed read is swallowed, and AnswerArr keeps its current contents.
				AnswerArr = RSManager.Deserialize<int[]>(GameModel.instance.gameInfo.filePrefix + "answer", AnswerArr);
			}
		} catch {}

		if(GameModel.instance.gameInfo.levelType == 0 || GameModel.instance.gameInfo.levelType == 7) {
			if(AnswerArr == null || AnswerArr.Length == 0) {
				AnswerArr = new int[GameModel.instance.gameInfo.Word.Length];
				for(int i = 0; i < AnswerArr.Length; i++) {
					AnswerArr[i] = 0;
				}
			}

			for(int i = 0; i < AnswerArr.Length; i++) {
				if(AnswerArr[i] == 1) {
					runRevealOne(i);
				}
			}


		}
	}

	private void saveKeyboard() {
		// An idLevel of -1 is never saved.
		if(GameModel.instance.gameInfo.idLevel == -1) {
			return;
		}
		
		try {
			RSManager.Serialize(AnswerArr, GameModel.instance.gameInfo.filePrefix + "answer");
			RSManager.Save();
		} catch {}
	}

	private void deleteKeyboard() {
		try {
			AnswerArr = null;
			RSManager.Remove(GameModel.instance.gameInfo.filePrefix + "answer");
		} catch {}
	}

	public void BuildAnswer(){
		// Removes spaces from the answer. For example, "agua fria" becomes answerNoSpace
		// "aguafria", and slots are matched against that string.
		string[] answerString = answer.Split (' ');
		answerNoSpace = string.Join ("",answerString);
		// AnswerPad.BuildAnswer returns how many keyboard keys this word uses.
		NumKeysToUse = Answers.BuildAnswer (answer);

		UsedAnswers = new List<AnswerButtons>();
		for(int j = 0; j < answers.Count; j++){
			if(Answers.answerState[j] == AnswerPad.Answer.Show) {
				UsedAnswers.Add(answers[j]);
			}
		}

		// Exactly 21 keys turns on the third keyboard row and the second answer row. Any other
		// count hides both.
		if(NumKeysToUse == 21) {
			AnswerSecondRow.SetActive(true);
			KeyboardThirdRow.SetActive(true);
		} else {
			AnswerSecondRow.SetActive(false);
			KeyboardThirdRow.SetActive(false);
		}
	}

	/// <summary>
	/// Sets up the level like GetLevel. It resets every pad slot, hides all big image layouts, and
	/// does not invoke PreloadLoadedDelgate. Answers longer than the pad stop the setup after the
	/// answer is built.
	/// </summary>
	public void GetLevelGif() {
		if(AnswerArr == null) {
			// 22 flags are allocated when none exist. Clear then zeroes any earlier level's flags.
			AnswerArr = new int[22];
		}

		System.Array.Clear(AnswerArr, 0, AnswerArr.Length);

		answer = GameModel.instance.gameInfo.Word;
		BuildAnswer ();
		keyboard    = answerNoSpace.Keyboard(NumKeysToUse);

		if (answer.Length > Answers.answers.Length) {
			return;
		}
		for(int j = 0; j < Answers.answers.Length; j++){
			answers[j].reset();
		}
		for(int j = 0; j < NumKeysToUse; j++){
			keys[j].reset();
			keys[j].letter = keyboard.Substring(j,1);
		}

		for(int j = 0; j < bigImages.Length; j++){
			bigImages[j].gameObject.SetActive(false);
		}

		loadSavedKeyboard();
	}



	public void GetLevel() {
		if(AnswerArr == null) {
			AnswerArr = new int[22];
		}

		System.Array.Clear(AnswerArr, 0, AnswerArr.Length);

		answer = GameModel.instance.gameInfo.Word;
		
		BuildAnswer ();
		keyboard    = answerNoSpace.Keyboard(NumKeysToUse);

		// On level 0 the keyboard begins with the answer letters in order. For "agua" and 14 keys,
		// this gives "agua" plus the scramble from index 3 on, 15 characters, of which only the
		// first 14 reach keys.
		if(GameModel.instance.Level == 0) {
			keyboard = answerNoSpace + keyboard.Substring(answerNoSpace.Length - 1);
		}

		for(int j = 0; j < UsedAnswers.Count; j++){
			UsedAnswers[j].reset();
		}
		for(int j = 0; j < NumKeysToUse; j++){
			keys[j].reset();
			keys[j].letter = keyboard.Substring(j,1);
		}
		
		// Picks one of the bigImages layouts (1 to 5) for four images from the level type and the
		// images' width and height ratios. Types 1 and 2 always use layout 5.
		int layout = 0;

		if(GameModel.instance.gameInfo.images != null &&
		   GameModel.instance.gameInfo.images.Length == 4) {
			try {

				Texture2D[] ImageArr = GameModel.instance.gameInfo.images;

				if (GameModel.instance.gameInfo.idLevel == 0 && GameModel.instance.gameInfo.levelType == 0) {
				} else if(GameModel.instance.gameInfo.levelType == 1) {
					layout = 5;
				} else if(GameModel.instance.gameInfo.levelType == 2) {
					layout = 5;
				} else if((float)ImageArr [0].height / ImageArr [0].width + (float)ImageArr [1].height / ImageArr [1].width > (float)ImageArr [2].height / ImageArr [2].width + (float)ImageArr [3].height / ImageArr [3].width) {
					layout = 1;
				} else if((float)ImageArr [0].width / ImageArr [0].height    >     ((float)ImageArr [1].width / ImageArr [1].height) * 2) {
					layout = 3;
				} else if((float)ImageArr [0].width / ImageArr [0].height - 1 > (float)ImageArr [1].width / ImageArr [1].height) {
					layout = 2;
				} else {
					layout = 4;
				}

				bigImages[layout - 1].loadImages();

				for(int j = 0; j < bigImages.Length; j++){
					bigImages[j].gameObject.SetActive(j == layout -1);
				}

				GameModel.instance.gameInfo.Layout = layout;
			} catch {
				bigImages[GameModel.instance.gameInfo.Layout - 1].loadImages();
				
				for(int j = 0; j < bigImages.Length; j++){
					bigImages[j].gameObject.SetActive(j == GameModel.instance.gameInfo.Layout -1);
				}
			}
		} else {
			bigImages[GameModel.instance.gameInfo.Layout - 1].loadImages();
			
			for(int j = 0; j < bigImages.Length; j++){
				bigImages[j].gameObject.SetActive(j == GameModel.instance.gameInfo.Layout -1);
			}
		}

		// Signals that the level is loaded. del is always subscribed, so the call has a target.
		PreloadLoadedDelgate();
	}

	public ImageLayout[] bigImages;

	/// <summary>
	/// Counts the slots that are not fixed among the first answer.Length slots, capped at
	/// UsedAnswers.Count.
	/// </summary>
	private int unlockedAnswers() {
		int count = 0;

		for(int j = 0; j < answer.Length; j++){
			if (j < UsedAnswers.Count) {
				count += UsedAnswers[j].isFixed ? 0 : 1;
			}
		}

		return count;
	}

	/// <summary>
	/// Fills one random unfixed slot with its correct letter, using a free key. It records and
	/// saves the reveal. Returns true when nothing is left to reveal, and false when no free key
	/// carries that letter.
	/// </summary>
	public bool runRevealOne() {
		if(unlockedAnswers() == 0) {
			return true;
		}


		for(int j = 0; j < answerNoSpace.Length; j++){
			UsedAnswers[j].clickity(true);
		}

		// position is the index among unfixed slots. The walk skips fixed slots and counts down on
		// unfixed ones. For fixed flags [T,F,T,F,F], position 1 stops at i=3, the second unfixed
		// slot.
		int position = UnityEngine.Random.Range(0, unlockedAnswers());

		int i = 0;
		while(position > 0 || UsedAnswers[i].isFixed) {
			position -= UsedAnswers[i].isFixed ? 0 : 1;
			i++;
		}
		
		
		string letter = answerNoSpace.Substring(i,1).ToUpper ();
		foreach(KeyboardClick key in keys) {
			// Keys match the upper-cased answer letter, so only keys whose letter is stored
			// upper-case can fill the slot.
			if(key.letter.Equals(letter) &&
			   !key.isClicked &&
			   UsedAnswers[i].addLetter(key, true)) {
				key.isClicked = true;
				checkStatus();
				
				if(AnswerArr != null && i < AnswerArr.Length) {
					AnswerArr[i] = 1;
					Debug.Log("in!");
				}
				saveKeyboard();
				return true;
			}
		}
	
		return false;
	}

	/// <summary>
	/// Walks the slots in order and reveals the first unfixed one that a free matching key can
	/// fill, then returns. Slots with no such key are skipped.
	/// </summary>
	public bool runRevealMulti(){
		Debug.Log("MULTI 0");
		if(unlockedAnswers() == 0) {
			return true;
		}
		Debug.Log("MULTI 1");

		for(int i = 0; i < answerNoSpace.Length; i++) {
			if(UsedAnswers[i].isFixed) {
				continue;
			}

			UsedAnswers[i].clickity(true);
			
			
			string letter = answerNoSpace.Substring(i,1).ToUpper ();
			foreach(KeyboardClick key in keys) {
				if(key.letter.Equals(letter) &&
				   !key.isClicked &&
				   UsedAnswers[i].addLetter(key, true)) {
					key.isClicked = true;
					checkStatus();

					if(AnswerArr != null && i < AnswerArr.Length) {
						AnswerArr[i] = 1;
						Debug.Log("in!");
					}
					saveKeyboard();
					return true;
				}
			}
		}
	
		return false;
	}

	/// <summary>
	/// Replays a saved reveal at offset without saving again. Returns false unless AnswerArr marks
	/// that offset as revealed and the offset is inside both the answer and UsedAnswers.
	/// </summary>
	public bool runRevealOne(int offset) {
		if(AnswerArr == null || offset >= AnswerArr.Length || AnswerArr[offset] == 0) {
			Debug.Log("AnswerArr " + AnswerArr + " " + AnswerArr.Length + " " + offset + " " + AnswerArr[offset]);
			return false;
		}

		if(unlockedAnswers() == 0) {
			Debug.Log("FAIL-2");

			return true;
		}

		if(offset >= answer.Length || offset >= UsedAnswers.Count) {
			Debug.Log("FAIL-3");
			return false;
		}

		for(int j = 0; j < answer.Length; j++){
			answers[j].clickity(true);
		}

		string letter = answerNoSpace.Substring(offset,1).ToUpper ();
		foreach(KeyboardClick key in keys) {
			if(key.letter.Equals(letter) &&
			   !key.isClicked &&
			   UsedAnswers[offset].addLetter(key, true)) {
				key.isClicked = true;
				checkStatus();

				if(AnswerArr != null && offset < AnswerArr.Length) {
					AnswerArr[offset] = 1;
				}
				return true;
			}
		}

		return false;
	}
}
