using UnityEngine;

/// <summary>
/// While playing, alpha cycles through fade in, full, fade out and off; outside Play it is hidden.
/// </summary>
public class SpotLightScript : MonoBehaviour 
{
	public float fadeTime;
	public float maxLightTime;
	public float offTime;
	public Color color;
	
	/// <summary>
	/// state begins at fadeIn, the enum's default value.
	/// </summary>
	enum lightState {fadeIn, maxLight, fadeOut, off};
	private lightState state;
	
	private float lightTime;
	private BeatMaster master;
	private SpriteRenderer rend;

	// Use this for initialization
	void Start () 
	{
		master=GameObject.FindGameObjectWithTag("BeatMaster").GetComponent<BeatMaster>();
		rend = GetComponent<SpriteRenderer>();
		rend.color = color;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(master.curState==BeatMaster.PlayState.Play)
		{
			if(state == lightState.fadeIn) //if the spotlight is set to fade in
			{
				// lightTime/fadeTime passes 1 before the switch; Lerp clamps, so alpha stays
				// between 0 and 1.
				float t = Mathf.Lerp(0,1,lightTime/fadeTime);
				rend.color = new Color(rend.color.r, rend.color.g, rend.color.b, t);
				if(lightTime>fadeTime)
				{
					lightTime=0;
					state = lightState.maxLight;
				}
			}
			else if(state == lightState.maxLight) //if the spot light is set to maxlight
			{
				if(lightTime>maxLightTime)
				{
					lightTime = 0;
					state = lightState.fadeOut;
				}
			}
			else if(state == lightState.fadeOut) //if the spot light is set to fade out
			{
				float t = Mathf.Lerp(1,0,lightTime/fadeTime);
				rend.color = new Color(rend.color.r, rend.color.g, rend.color.b, t);
				if(lightTime>fadeTime)
				{
					lightTime=0;
					state = lightState.off;
				}
			}
			else if(state==lightState.off) //if the spotlight is set to off
			{
				if(lightTime>offTime)
				{
					lightTime=0;
					state = lightState.fadeIn;
				}
			}
			// Not advanced outside Play, so the cycle resumes where it stopped.
			lightTime+=Time.deltaTime;
		}
		else
		{
			// Only alpha is zeroed; state and lightTime are kept.
			rend.color=new Color(rend.color.r, rend.color.g, rend.color.b, 0);
		}			
	}
}
