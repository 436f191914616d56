using UnityEngine;

/// <summary>
/// A pooled tomato that flies a quadratic Bezier, splats, then pushes itself back into
/// BeatMaster.tomatoPool.
/// </summary>
public class TomatoScript : MonoBehaviour 
{

	//How the projectiles behave by default
	public float minScale;
	public float maxScale;
	public float travelTime;
	private float startTime;
	
	//What to do at splat
	public float splatTime;
	public Sprite splatSprite;
	
	//Pool interaction stuff
	BeatMaster master;
	SpriteRenderer render;
	
	//Start end and control points for bezier curve
	Vector3 startPosition;
	Vector3 targetPosition;
	Vector3 midPoint;
	
	float rotationSpeed;
	
	ParticleSystem particles;

	private bool active;
	
	//Initial setttings of the tomato
	public void Throw()
	{
		//Set the rotation of the tomato
		rotationSpeed = Random.Range(-3,3);
		
		//Decide where the tomato will start from
		float initX=Random.Range(-5.25f,5.25f);
		// It starts in a low band (y -3 to 2.5) and lands higher (y 2 to 4.5).
		float initY=Random.Range(-3f,2.5f);
		startPosition=new Vector3(initX,initY,0);
		transform.position=startPosition;
		transform.localScale = new Vector3(1,1,1);
		
		float targetX=Random.Range(-5.25f,5.25f);
		float targetY=Random.Range(2.0f,4.5f);
		targetPosition=new Vector3(targetX,targetY,0);
		
		//Do some shenanigans and store the midpoint in a Vector3
		//--might need to change the midpoints if you change the starting positions of tomatoes
		float midX=Mathf.Lerp(initX,targetX,0.55f);
		// The control point is 0 to 2 above the target, so the path arcs up, then drops in.
		float midY=Random.Range(targetY,targetY+2.0f);
		midPoint=new Vector3(midX,midY,0);
		
		startTime=Time.time;
		active=true;
		render.color=Color.white;
	}
	
	// Use this for initialization
	void Start () 
	{
		particles = GetComponent<ParticleSystem>();
		active=false;
		render=GetComponent<SpriteRenderer>();
		master=GameObject.FindGameObjectWithTag("BeatMaster").GetComponent<BeatMaster>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(active)
		{
			//The particle scales up to a set limit and is more beefy as it reaches the target (for trajectory illusion)
			float scale=Mathf.Lerp(minScale,maxScale,(Time.time-startTime)/travelTime);
			transform.localScale=new Vector3(scale,scale,1);
			
			//Go from start to target in specific curve style.
			transform.position = Bezier((Time.time-startTime)/travelTime,startPosition,midPoint,targetPosition);
			
			// Degrees per frame, from an int range of -3 to 2, so spin rate follows frame rate.
			transform.Rotate(Vector3.forward,rotationSpeed);
			
			//When th timing is up, we 'splat' the tomato
			if(Time.time-startTime>travelTime)
			{
				active=false;
				render.color=Color.clear;
				particles.Clear();
				particles.time=0f;
				particles.Emit(10);
			}
		}
		else if(render.enabled && Time.time>startTime+splatTime)//Stays splatted for a while, then goes back into the pool.
		{
			// After a flight, startTime is still the throw time, so the splat lasts splatTime
			// minus travelTime. Push disables the renderer, which stops this branch repeating.
			render.color=Color.clear;
			master.tomatoPool.Push(gameObject);
		}
	}
	
	void OnMouseDown()
	{
		// A click bursts the tomato mid-flight and restarts the splat timer from now.
		active=false;
		render.color=Color.clear;
		startTime=Time.time;
		particles.Clear();
		particles.time=0f;
		particles.Emit(10);
	}
	
	//For curved particle tragectory! Input t (0-1)
	public Vector2 Bezier(float t, Vector2 a, Vector2 b, Vector2 c)
    {
        Vector2 ab = Vector2.Lerp(a, b, t);
        Vector2 bc = Vector2.Lerp(b, c, t);
        return Vector2.Lerp(ab, bc, t);
    }
}
