/*
 * Fills LeaderBoardContainer with one HighScoreObject row per friend, in
 * GameModel.friendScoresList order and ranked from 1, and destroys them again. uninitialize only
 * destroys rows held in the current list, so it must run before initialize starts a new one.
 */
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine;

public class LeaderboardControl : MonoBehaviour {

    public GameObject LeaderBoardBottom;
    public GameObject LeaderBoardContainer;
    public List<HighScoreObject> LeaderBoardList;
    public HighScoreObject LeaderBoard;

    public void initialize () {
        LeaderBoardList = new List<HighScoreObject>();
        for (int i = 0; i < GameModel.friendScoresList.Count; i++) {
            HighScoreObject newObject = Instantiate<HighScoreObject>(LeaderBoard, Vector3.zero, Quaternion.identity);
            KeyValuePair<string, int> pair = GameModel.friendScoresList[i];
            Debug.Log(LoginResult.UserIdKey);
            // The rank is i+1. Name and score are looked up by the friend id key, and the flag
            // marks the logged-in user's row.
            newObject.initialize(i + 1, GameModel.friendNames[pair.Key], GameModel.friendScores[pair.Key], null, GameModel.instance.FBUser == pair.Key, pair.Key);
            newObject.transform.parent = LeaderBoardContainer.transform;
            // Resets the scale after reparenting so the row keeps its prefab size.
            newObject.transform.localScale = new Vector3(1, 1, 1);
            LeaderBoardList.Add(newObject);
        }
    }

    public void uninitialize () {
        // Repeatedly removes and destroys the first row until the list is empty.
        while (LeaderBoardList.Count > 0) {
            HighScoreObject obj = LeaderBoardList[0];
            LeaderBoardList.Remove(obj);
            Destroy(obj.gameObject);
        }
    }
}
