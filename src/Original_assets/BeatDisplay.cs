using UnityEngine;

/// <summary>
/// Ties a pooled arrow to the Beat it shows; BeatMaster sets and reads assignedBeat.
/// </summary>
public class BeatDisplay : MonoBehaviour {

	public Beat assignedBeat;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
