/*
 * Shows the saved best score each time this object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class BestUpdate : MonoBehaviour {
    public Text Best;
	void OnEnable () {
        Best.text = SuperManager.Instance.ScoreManager.BestScore.ToString();
	}

}
