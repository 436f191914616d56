/*
 * Runs the game as a state machine stepped by Update. TitleScreen waits for any key.
 * IntroTransition raises the curtain, waits startDelay, then resets the chart and starts the
 * music. Play scores input against the beat list and scrolls the note display. Failure lowers the
 * curtain and keeps throwing tomatoes until a key restarts the intro. The methods share score
 * state: a hit adds pointsPerHit times a multiplier that grows by one per consecutive hit, while a
 * missed beat or stray press subtracts pointsPerMiss, resets the multiplier and adds an error.
 * Every errorsPerTomato errors throws one pooled tomato.
 */
using System.Collections.Generic;
using UnityEngine;

public class BeatMaster : MonoBehaviour
{
    public List<Beat> beats;

    public GameObject tomatoPrefab;
    public SpritePool tomatoPool;

    public GameObject beatDisplayPrefab;
    public SpritePool beatPool;

    /// <summary>
    /// Holds the pooled note objects now on screen. nextBeatDisplay is the index of the next beat
    /// in beats that has no display object yet.
    /// </summary>
    private List<GameObject> activeDisplay;
    private int nextBeatDisplay;

    public Sprite up;
    public Sprite down;
    public Sprite left;
    public Sprite right;

    public GameObject curtain;
    public float curtainSpeed;
    public float curtianMaxHeight;
    public float startDelay;
    private float delayTime;

    public enum PlayState { TitleScreen, IntroTransition, Play, Failure, Win };
    public PlayState curState = PlayState.TitleScreen;
    private bool firstPlay = true;

    public SpriteRenderer instructions;

    public float beatTimeScale = 1f;

    //For getting what to do when the player fails
    public float failureCurtainSpeed;
    /// <summary>
    /// A float so the failure screen can add 0.25 per frame. ThrowTomatoes drains it.
    /// </summary>
    private float currentErrors;

    //Music player
    private GameObject mainCamera;

    //For judging how the player is doing
    public float pointsPerHit;
    public float pointsPerMiss;
    public float failureThreshold;
    private float currentMultiplier = 1;
    public float currentScore;
    private int totalErrors;
    private int totalNotesHit;

    /// <summary>
    /// The first beat that is neither expired nor hit. CheckPlayerInput scans at most four beats
    /// from here.
    /// </summary>
    private int nextBeatIndex;
    /// <summary>
    /// The Time.time value when the song started. Every beat time and display position is measured
    /// from it.
    /// </summary>
    private float songStartTime;

    /// <summary>
    /// When a note's x drops below this value, it is recycled to show a later beat.
    /// </summary>
    private float respawnPoint = -9f;

    //Tomato stuff
    public int errorsPerTomato = 5;

    void Awake()
    {
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
        instructions = GameObject.FindGameObjectWithTag("Instructions").GetComponent<SpriteRenderer>();
    }

    // Use this for initialization
    void Start()
    {
        // The chart is loaded once here and reused on every replay. Its activated flags are
        // cleared in IntroTransition.
        beats = BeatInput.GetBeatInput();

        // 50 note objects and 30 tomatoes are instantiated up front. Neither pool grows later.
        beatPool = new SpritePool(beatDisplayPrefab, 50, Color.black);
        activeDisplay = new List<GameObject>();

        tomatoPool = new SpritePool(tomatoPrefab, 30, Color.white);


        curState = PlayState.TitleScreen;
        songStartTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        switch (curState)
        {
            case PlayState.TitleScreen:
                {
                    if (Input.anyKeyDown)
                    {
                        //Now we're on the intro transition
                        curState = PlayState.IntroTransition;
                    }
                    break;
                }
            case PlayState.IntroTransition:
                {
                    IntroTransition();

                    break;
                }
            case PlayState.Play:
                {
                    CheckPlayerInput();
                    DrawUpCommingBeats();
                    //Throw some tomatoes at the player;
                    ThrowTomatoes();
                    // Example: with pointsPerMiss 10 and failureThreshold -50, six misses from a
                    // score of 0 reach -60 and trigger failure.
                    if (currentScore < failureThreshold)
                    {
                        currentScore = 0;
                        currentMultiplier = 1;
                        mainCamera.GetComponent<AudioSource>().Stop();
                        curState = PlayState.Failure;
                    }
                    break;
                }
            case PlayState.Failure:
                {
                    OnFailureState();
                    break;
                }
        }
    }

    private void IntroTransition()
    {
        //Draw
        Vector3 curPos = curtain.transform.position;
        // The curtain rises at curtainSpeed units per second until its y reaches curtianMaxHeight.
        // After that, delayTime accumulates until it passes startDelay.
        if (curPos.y < curtianMaxHeight)
        {
            curtain.transform.Translate(new Vector3(0, curtainSpeed * Time.deltaTime, 0));

            //While we're at it, we'll fade in the instructions
            if (firstPlay)
            {
                // Alpha is (0.75 × max − y) / max, so it falls as the curtain rises. With max 10,
                // y 0 gives 0.75 and y 7.5 gives 0. It is only set on the first play.
                instructions.color = new Color(instructions.color.r, instructions.color.g,
                    instructions.color.b, (curtianMaxHeight * 0.75f - curtain.transform.position.y) / curtianMaxHeight);
            }
        }
        else
        {
            delayTime += Time.deltaTime;

            if (delayTime > startDelay)
            {
                // Reset for a replay: return leftover notes to the pool, rewind both indices, and
                // clear activated flags so a repeated chart can be scored again.
                foreach (GameObject item in activeDisplay)
                    beatPool.Push(item);
                activeDisplay.Clear();
                nextBeatDisplay = 0;
                nextBeatIndex = 0;
                foreach (Beat b in beats)
                    b.activated = false;

                // Takes at most 49 of the 50 pooled objects, or fewer if the chart is shorter.
                for (int j = 0; j < 49 && j < beats.Count; j++)
                {
                    GameObject beatDisplay = beatPool.Pop();

                    SetBeatDisplay(ref beatDisplay, beats[j]);

                    activeDisplay.Add(beatDisplay);
                    nextBeatDisplay++;
                }

                mainCamera.GetComponent<AudioSource>().Play();
                // Set at the moment the audio starts, so beat times line up with the music.
                songStartTime = Time.time;

                firstPlay = false;
                curState = PlayState.Play;
            }
        }
    }

    private void OnFailureState()
    {
        // The curtain drops until y ≤ 0. After that, 0.25 errors are added per frame, so with
        // errorsPerTomato 5 one tomato flies every 20 frames.
        if (curtain.transform.position.y > 0)
            curtain.transform.Translate(new Vector3(0, -failureCurtainSpeed * Time.deltaTime, 0));
        else
        {
            currentErrors += 0.25f;
            ThrowTomatoes();

            if (Input.anyKeyDown)
            {
                curState = PlayState.IntroTransition;
            }
        }
    }

    private void CheckPlayerInput()
    {
        //Move beat index up to next non expired beat; increment currentErrors for every beat expired.
        while (nextBeatIndex < beats.Count && beats[nextBeatIndex].IsExpired(songStartTime))
        {
            nextBeatIndex++;
            currentErrors++;
            currentMultiplier = 1;
            currentScore -= pointsPerMiss;
        }

        // GetButtonDown is true only on the frame of the press. Each direction's press can be used
        // by at most one beat.
        Dictionary<Beat.Direction, bool> buttonPressHash = new Dictionary<Beat.Direction, bool>();
        buttonPressHash[Beat.Direction.up] = Input.GetButtonDown("Up");
        buttonPressHash[Beat.Direction.down] = Input.GetButtonDown("Down");
        buttonPressHash[Beat.Direction.left] = Input.GetButtonDown("Left");
        buttonPressHash[Beat.Direction.right] = Input.GetButtonDown("Right");

        int hits = 0;

        //Now determine which buttons were pressed and the total input errors.
        for (int i = 0; i < 4 && nextBeatIndex + i < beats.Count; i++)
        {

            // A beat matches when it is not yet hit, the song time is inside its window, and its
            // direction was pressed this frame. Successive hits pay 1×, 2×, 3× pointsPerHit while
            // the streak lasts.
            if (!beats[nextBeatIndex + i].activated && beats[nextBeatIndex + i].IsInTimeWindow(songStartTime) && buttonPressHash[beats[nextBeatIndex + i].dir])
            {
                hits++;
                beats[nextBeatIndex + i].activated = true;
                currentScore += currentMultiplier * pointsPerHit;
                currentMultiplier++;

                //Deactivate that entry of button press to prevent a double button down from counting  
                buttonPressHash[beats[nextBeatIndex + i].dir] = false;
            }
        }
        // Any press still true here found no beat, for example a press between windows. It costs
        // an error, resets the multiplier and subtracts pointsPerMiss.
        foreach (var item in buttonPressHash)
        {
            //Button was pressed outside time controlled window
            if (item.Value == true)
            {
                currentErrors++;
                currentMultiplier = 1;
                currentScore -= pointsPerMiss;
            }
        }

        //Since we may have missed some things, adjust the index to compensate
        while (nextBeatIndex < beats.Count && beats[nextBeatIndex].activated)
            nextBeatIndex++;
    }

    /// <summary>
    /// Places a pooled object as the note for beat b. A null beat only makes the object transparent
    /// and keeps its old assigned beat.
    /// </summary>
    private void SetBeatDisplay(ref GameObject beatDisplay, Beat b)
    {
        if (b == null)
        {
            beatDisplay.GetComponent<SpriteRenderer>().color = Color.clear;
            return;
        }

        beatDisplay.GetComponent<BeatDisplay>().assignedBeat = b;

        beatDisplay.GetComponent<SpriteRenderer>().sprite = GetSpriteForBeat(b);

        // x = −5.25 + timeStamp − elapsed × beatTimeScale. A beat at 3.4 s sits at x −1.85 at song
        // start and reaches −5.25 when elapsed × scale equals 3.4.
        float x = -5.25f+b.timeStamp-(Time.time-songStartTime)*beatTimeScale;
        float y = -4;
        // Each direction has its own row height. The −4 default covers any other value.
        switch (b.dir)
        {
            case Beat.Direction.up:
                y = -3.4f;
                break;
            case Beat.Direction.down:
                y = -4.6f;
                break;
            case Beat.Direction.left:
                y = -3.725f;
                break;
            case Beat.Direction.right:
                y = -4.2f;
                break;
        }
        beatDisplay.transform.position = new Vector3(x, y, -9);
    }

    private void DrawUpCommingBeats()
    {
        //Queue up beats to be reset to start when they reach the far left
        List<GameObject> pushQueue = new List<GameObject>();

        //Draw some of the upcmoing beats
        foreach (GameObject obj in activeDisplay)
        {
            SpriteRenderer rend = obj.GetComponent<SpriteRenderer>();
            BeatDisplay bDisplay = obj.GetComponent<BeatDisplay>();

            // Recomputed from elapsed time each frame, so scrolling speed does not depend on frame
            // rate.
            float x = -5.25f+bDisplay.assignedBeat.timeStamp-(Time.time-songStartTime)*beatTimeScale;
            obj.transform.position = new Vector3(x, obj.transform.position.y, obj.transform.position.z);

            if (bDisplay.assignedBeat.IsInTimeWindow(songStartTime))
            {
                // The offset is 0 at the exact time and 1 at the window edge. Example: timeStamp
                // 5.4, window 1, elapsed 5.9 gives 0.5, halfway from red to black.
                float windowOffset=Mathf.Abs(Time.time-songStartTime-bDisplay.assignedBeat.timeStamp)/
                    bDisplay.assignedBeat.timeWindow;
                rend.color = Color.Lerp(Color.red, Color.black, windowOffset);
            }
            else
                rend.color = Color.black;

            // At scale 1, x drops below −9 once elapsed exceeds timeStamp + 3.75.
            if (x < respawnPoint)
            {
                // Objects are collected here and removed after the loop, because removing from
                // activeDisplay while iterating it would throw.
                pushQueue.Add(obj);
            }
        }

        //Reset the ones queued up for resetting to the right.
        foreach (GameObject obj in pushQueue)
        {
            activeDisplay.Remove(obj);
            beatPool.Push(obj);

            // Each recycled object is refilled with the next beat in chart order, so the visible
            // count only drops once the chart runs out.
            if (nextBeatDisplay < beats.Count)
            {
                GameObject beatObj = beatPool.Pop();
                SetBeatDisplay(ref beatObj, beats[nextBeatDisplay]);
                activeDisplay.Add(beatObj);
                nextBeatDisplay++;
            }
        }
    }
	
    private Sprite GetSpriteForBeat(Beat b)
    {
        switch (b.dir)
        {
            case Beat.Direction.up:
                return up;
            case Beat.Direction.down:
                return down;
            case Beat.Direction.left:
                return left;
            case Beat.Direction.right:
                return right;
        }
        return null;
    }

    private void ThrowTomatoes()
    {
        // Throws at most one tomato per call. Any errors beyond errorsPerTomato carry over to
        // later frames.
        if (currentErrors >= errorsPerTomato)
        {
            currentErrors -= errorsPerTomato;
            GameObject tomato = tomatoPool.Pop();
            tomato.GetComponent<TomatoScript>().Throw();
        }

    }
}
