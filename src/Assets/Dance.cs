/*
 * Drives a ragdoll-style dancer during play. While a direction button is held, it pulls the
 * matching hand or lower leg rigidbody toward a target object, and every changeRate seconds it
 * swaps the head sprite at random. Each frame it reads BeatMaster's curState and does nothing
 * unless the game is in Play, so the sprite countdown also pauses outside play. Start needs a
 * BeatMaster-tagged object and objects named HandRight, HandLeft, LegLowerRight, LegLowerLeft and
 * Head in the scene.
 */
using UnityEngine;

public class Dance : MonoBehaviour {
	
	public float armVelocity = 300;
	public float legVelocity = 200;
	public GameObject rightTarget = null;
	public GameObject leftTarget = null;
	private Rigidbody2D rightHandRigidbody;
	private Rigidbody2D leftHandRigidbody;
	private Rigidbody2D rightLegRigidbody;
	private Rigidbody2D leftLegRigidbody;
	private BeatMaster master;

	public GameObject head;
	public float changeRate=4f;
	/// <summary>
	/// Counts down by frame time only while playing; it starts at changeRate and resets to it after
	/// each swap.
	/// </summary>
	private float changeTimer;
	public Sprite img0;
	public Sprite img1;
	public Sprite img2;
	public Sprite img3;



	void Start () 
  {
		master=GameObject.FindGameObjectWithTag("BeatMaster").GetComponent<BeatMaster>();
		
		rightHandRigidbody = GameObject.Find("HandRight").GetComponent<Rigidbody2D>();
		leftHandRigidbody = GameObject.Find("HandLeft").GetComponent<Rigidbody2D>();
		rightLegRigidbody = GameObject.Find("LegLowerRight").GetComponent<Rigidbody2D>();
		leftLegRigidbody = GameObject.Find("LegLowerLeft").GetComponent<Rigidbody2D>();
		head=GameObject.Find("Head");
		changeTimer=changeRate;
	}
	
	void Update () 
{	
		if(master.curState!=BeatMaster.PlayState.Play)
			return;
	
		changeTimer-=Time.deltaTime;
		
		if ( Input.GetButton("Right"))
		{
			// The force is the offset to the target times armVelocity, so it grows with distance
			// like a spring: 2 units away with armVelocity 300 gives a force of 600. It is added
			// every frame the button is held.
			var rightFingertipVector = (Vector2)rightTarget.transform.position - rightHandRigidbody.position;
			rightHandRigidbody.AddForce(rightFingertipVector * armVelocity);
		}


		if ( Input.GetButton("Left"))
		{
			var leftFingertipVector = (Vector2)leftTarget.transform.position - leftHandRigidbody.position;
			leftHandRigidbody.AddForce(leftFingertipVector * armVelocity);
		}


		if ( Input.GetButton("Up"))
		{
			// Up pulls the right lower leg toward the same rightTarget used by the right hand, and
			// Down pairs the left lower leg with leftTarget.
			var rightFootFingertipVector = (Vector2)rightTarget.transform.position - rightLegRigidbody.position;
			rightLegRigidbody.AddForce(rightFootFingertipVector * legVelocity);
		}

		if ( Input.GetButton("Down"))
		{
			var leftFootFingertipVector = (Vector2)leftTarget.transform.position - leftLegRigidbody.position;
			leftLegRigidbody.AddForce(leftFootFingertipVector * legVelocity);
		}

		
		if(changeTimer<0)
		{
			// The integer overload of Random.Range excludes the upper bound, so val is 0 to 3, one
			// value per sprite field.
			int val=Random.Range(0,4);
			if(val==0)
				head.GetComponent<SpriteRenderer> ().sprite = img0;
			if(val==1)
				head.GetComponent<SpriteRenderer> ().sprite = img1;
			if(val==2)
				head.GetComponent<SpriteRenderer> ().sprite = img2;
			if(val==3)
				head.GetComponent<SpriteRenderer> ().sprite = img3;
			
			changeTimer=changeRate;
		}


	}
}
