// Does the Unity editor's part and no more: builds the game and capture scenes in code, runs the frames
// of 1/60 s, takes typed input ("<seconds> <key or button>", "<seconds> click <x> <y>", "<seconds> show")
// and prints each change of state and, at show, what is on screen. The art is blank named placeholders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Stands in for the editor: scenes are built in code and driven by text lines, one frame per 1/60
/// s.
/// </summary>
public static class Program
{
    private const float framesPerSecond = 60;
    /// <summary>
    /// Kept across Run calls, so each Run goes on from the last frame; only Clear sets it back to
    /// 0.
    /// </summary>
    private static int frame;

    public static void Main(string[] args)
    {
        // Any first argument but capture builds the game scene.
        if (args.Length > 0 && args[0] == "capture")
            BuildCapture();
        else
            BuildGame();
        Run(Console.In, Console.Out);
    }

    public static void BuildCapture()
    {
        Clear();
        // Tests find the camera and its AudioSource through the MainCamera tag.
        Add("Main Camera", 0, 0, "MainCamera").AddComponent<AudioSource>().gameObject.AddComponent<TimeCaptureUtil>();
    }

    public static void BuildGame()
    {
        Clear();
        Add("Main Camera", 0, 0, "MainCamera").AddComponent<AudioSource>();
        Draw(Add("Instructions", 0, 1, "Instructions"));

        BeatMaster master = Add("BeatMaster", 0, 0, "BeatMaster").AddComponent<BeatMaster>();
        master.curtain = Draw(Add("Curtain", 0, 0)).gameObject;
        master.curtainSpeed = 5;
        master.curtianMaxHeight = 10;
        master.startDelay = 1;
        master.failureCurtainSpeed = 5;
        master.pointsPerHit = 1;
        master.pointsPerMiss = 1;
        master.failureThreshold = -10;
        master.up = Art("up");
        master.down = Art("down");
        master.left = Art("left");
        master.right = Art("right");

        GameObject beatDisplay = Draw(Add("BeatDisplay", 0, 0)).gameObject;
        beatDisplay.AddComponent<BeatDisplay>();
        master.beatDisplayPrefab = Prefab(beatDisplay);

        GameObject tomato = Draw(Add("Tomato", 0, 0)).gameObject;
        tomato.AddComponent<ParticleSystem>();
        TomatoScript tomatoScript = tomato.AddComponent<TomatoScript>();
        tomatoScript.minScale = 0.5f;
        tomatoScript.maxScale = 1.5f;
        tomatoScript.travelTime = 1;
        tomatoScript.splatTime = 2;
        tomatoScript.splatSprite = Art("splat");
        master.tomatoPrefab = Prefab(tomato);

        GameObject scoreWidget = Add("ScoreWidget", -4, 4);
        scoreWidget.AddComponent<ScoreWidgetScript>();
        // GetChild finds children by their parent field among scene objects, so the bar must stay
        // in the scene.
        Draw(Add("ScoreBar", -4, 4)).transform.parent = scoreWidget.transform;
        Add("Background", 0, 0).AddComponent<MeshRenderer>().gameObject.AddComponent<ScrollScript>();
        SpotLightScript spotLight = Draw(Add("SpotLight", 0, 2)).gameObject.AddComponent<SpotLightScript>();
        spotLight.fadeTime = 1;
        spotLight.maxLightTime = 2;
        spotLight.offTime = 1;
        spotLight.color = Color.white;

        Dance dance = Add("Dancer", 0, -1).AddComponent<Dance>();
        dance.rightTarget = Add("RightTarget", 2, 1);
        dance.leftTarget = Add("LeftTarget", -2, 1);
        dance.img0 = Art("head0");
        dance.img1 = Art("head1");
        dance.img2 = Art("head2");
        dance.img3 = Art("head3");
        Draw(Add("HandRight", 1, 0)).gameObject.AddComponent<Rigidbody2D>();
        Draw(Add("HandLeft", -1, 0)).gameObject.AddComponent<Rigidbody2D>();
        Draw(Add("LegLowerRight", 0.5f, -2)).gameObject.AddComponent<Rigidbody2D>();
        Draw(Add("LegLowerLeft", -0.5f, -2)).gameObject.AddComponent<Rigidbody2D>();
        Draw(Add("Head", 0, 1));
    }

    private static void Clear()
    {
        Engine.Clear();
        frame = 0;
    }

    private static GameObject Add(string name, float x, float y, string tag = null)
    {
        GameObject obj = new GameObject(name);
        obj.tag = tag;
        obj.transform.position = new Vector3(x, y, 0);
        return obj;
    }

    private static SpriteRenderer Draw(GameObject obj)
    {
        SpriteRenderer renderer = obj.AddComponent<SpriteRenderer>();
        renderer.sprite = Art(obj.name);
        return renderer;
    }

    private static Sprite Art(string name)
    {
        return new Sprite { name = name };
    }

    //A prefab is an asset, not a scene object: only its clones run
    private static GameObject Prefab(GameObject obj)
    {
        Engine.scene.Remove(obj);
        return obj;
    }

    //Runs the frames until the last line's time, each input in the frame at its time
    public static void Run(TextReader input, TextWriter output)
    {
        GameObject beatMaster = GameObject.FindGameObjectWithTag("BeatMaster");
        BeatMaster master = beatMaster == null ? null : beatMaster.GetComponent<BeatMaster>();
        BeatMaster.PlayState? shownState = null;
        List<string> down = new List<string>();
        Vector2? click = null;

        void RunFrame()
        {
            // Frame n runs at n / 60 s, so frame 0 is at 0 s with a deltaTime of 0.
            Engine.Frame(frame++ / framesPerSecond, down, click);
            // Input lasts one frame: a key line is a single press, not a hold.
            down.Clear();
            click = null;
            // shownState starts null, so the first frame always prints the starting state.
            if (master != null && master.curState != shownState)
            {
                shownState = master.curState;
                output.WriteLine("{0} {1}", Format(Time.time), shownState);
            }
        }

        string line;
        while ((line = input.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and a bare time are skipped.
            if (words.Length < 2)
                continue;
            // Times round to the nearest frame: 4.05 s is frame 243. A time already passed runs no
            // frames, so its input joins the next frame.
            int at = (int)Math.Round(Parse(words[0]) * framesPerSecond);
            while (frame < at)
                RunFrame();

            // show runs before the frame at its time, so 1.5 show prints 1.48, the time of frame
            // 89.
            if (words[1] == "show")
                Show(output, master);
            else if (words[1] == "click")
                click = new Vector2(Parse(words[2]), Parse(words[3]));
            else
                down.Add(words[1]);
        }
        // Input left after the last line gets one more frame; a final show runs none.
        if (down.Count > 0 || click != null)
            RunFrame();
    }

    private static void Show(TextWriter output, BeatMaster master)
    {
        output.WriteLine("{0} show", Format(Time.time));
        if (master != null)
            output.WriteLine("  {0}, score {1}", master.curState, Format(master.currentScore));
        foreach (GameObject obj in Engine.scene)
        {
            SpriteRenderer sprite = obj.GetComponent<SpriteRenderer>();
            MeshRenderer mesh = obj.GetComponent<MeshRenderer>();
            ParticleSystem particles = obj.GetComponent<ParticleSystem>();
            Rigidbody2D body = obj.GetComponent<Rigidbody2D>();
            // Objects with no enabled renderer and no body are left out; prefabs, being out of the
            // scene, never show.
            if ((sprite == null || !sprite.enabled) && (mesh == null || !mesh.enabled) && body == null)
                continue;

            Vector3 position = obj.transform.position;
            Vector3 scale = obj.transform.localScale;
            string text = "  " + obj.name + " at " + Format(position.x, position.y) + " scale " + Format(scale.x, scale.y);
            if (sprite != null)
                text += " sprite " + sprite.sprite.name + " colour " + Format(sprite.color.r, sprite.color.g, sprite.color.b, sprite.color.a);
            if (mesh != null)
            {
                Vector2 offset = mesh.material.GetTextureOffset("_MainTex");
                text += " texture offset " + Format(offset.x, offset.y);
            }
            if (particles != null)
                text += " particles " + particles.particleCount;
            if (body != null)
                text += " force " + Format(body.totalForce.x, body.totalForce.y);
            output.WriteLine(text);
        }
    }

    private static float Parse(string text)
    {
        // Invariant culture, so 0.5 reads the same under any locale.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    private static string Format(params float[] values)
    {
        // Up to two decimals, several values in brackets: (1.5, -2) for 1.5 and -2; one value
        // stays bare.
        string text = string.Join(", ", Array.ConvertAll(values, v => v.ToString("0.##", CultureInfo.InvariantCulture)));
        return values.Length > 1 ? "(" + text + ")" : text;
    }
}
