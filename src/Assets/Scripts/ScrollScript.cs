using UnityEngine;

public class ScrollScript : MonoBehaviour {
	
	MeshRenderer render;
	float texOffset;
	BeatMaster master;

	// Use this for initialization
	void Start () {
		render = GetComponent<MeshRenderer>();
		texOffset = 0;
		master = GameObject.FindGameObjectWithTag("BeatMaster").GetComponent<BeatMaster>();
	}
	
	// Update is called once per frame
	void Update () {
		// The offset comes from absolute Time.time: it holds still outside Play and jumps ahead on
		// resume. One texture width takes 17 seconds.
		if(master.curState == BeatMaster.PlayState.Play)
		{
			//Rendering Scroll
			texOffset = Time.time / 17;
			
			//translate texture
			render.material.SetTextureOffset("_MainTex", new Vector2(texOffset, 0));
		}
	}
}
