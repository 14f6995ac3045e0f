/*
 * The answer slots of a level. The pad holds two rows of slots; BuildAnswer shows one slot per
 * letter, the first word on the first row and the rest on the second (a long single word runs on
 * into the second row), and answers how many keyboard keys the word needs: 21 when the second row
 * is used, 14 otherwise.
 */
using UnityEngine;

public class AnswerPad : MonoBehaviour {

	public enum Answer { Show, Hide }

	public GameObject[] answers;
	public Answer[] answerState;
	public int RowLength = 11;

	public int Count {
		get { return answers.Length; }
	}

	public void Add(GameObject slot) {
		System.Array.Resize(ref answers, answers.Length + 1);
		answers[answers.Length - 1] = slot;
	}

	public int BuildAnswer(string answer) {
		answerState = new Answer[answers.Length];
		for (int j = 0; j < answerState.Length; j++) {
			answerState[j] = Answer.Hide;
		}
		string[] words = answer.Split(' ');
		string firstRow = words[0];
		string secondRow = string.Join("", words, 1, words.Length - 1);
		if (firstRow.Length > RowLength) {
			secondRow = firstRow.Substring(RowLength) + secondRow;
			firstRow = firstRow.Substring(0, RowLength);
		}
		for (int j = 0; j < firstRow.Length && j < answers.Length; j++) {
			answerState[j] = Answer.Show;
		}
		for (int j = 0; j < secondRow.Length && RowLength + j < answers.Length; j++) {
			answerState[RowLength + j] = Answer.Show;
		}
		for (int j = 0; j < answers.Length; j++) {
			answers[j].SetActive(answerState[j] == Answer.Show);
		}
		return secondRow.Length > 0 ? 21 : 14;
	}
}
