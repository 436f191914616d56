using UnityEngine;

public class ScoreWidgetScript : MonoBehaviour {

	private Transform scoreBar;
	private BeatMaster master;

	// Use this for initialization
	void Start () {
		scoreBar = gameObject.transform.GetChild(0);
		master = GameObject.FindGameObjectWithTag("BeatMaster").GetComponent<BeatMaster>();
	}
	
	// Update is called once per frame
	void Update () {
		// Width is 0.39 at score 0 and 0 at failureThreshold. With threshold -100 and score -50 it
		// is 0.195.
		float t = master.currentScore * 0.39f / -master.failureThreshold + 0.39f;
		scoreBar.transform.localScale = new Vector3(t, 1, 1);
	}
}
