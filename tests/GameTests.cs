/*
 * Plays the game scene through Program.Run, one script line per input: a time with a key or
 * button, a time with show, or a time with click and a point. The constructor rebuilds the scene
 * in the build output folder. Within one test, each Play call carries on the same run, so its
 * times must come after those of the previous call. Test parallelization is turned off for the
 * assembly, because the stubbed Engine, Time and Input state and the working directory are static
 * and shared by every test.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

//The game scene as the example builds it, played with the shipped chart: a key at 0 s starts the intro,
//Play starts at about 3.03 s, and beat n (up, down, left, right, up, ...) is due 1 + n seconds after that.
public class GameTests
{
    /// <summary>
    /// This is fetched once per test; the tests read and change its fields directly between Play
    /// calls.
    /// </summary>
    private BeatMaster master;

    public GameTests()
    {
        // CaptureTests moves the working directory to a temporary folder, so it is reset here so
        // that relative paths reach the shipped files again.
        Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        Program.BuildGame();
        master = GameObject.FindGameObjectWithTag("BeatMaster").GetComponent<BeatMaster>();
    }

    /// <summary>
    /// This is also used by CaptureTests; it returns whatever Program.Run wrote, which can hold
    /// carriage returns.
    /// </summary>
    public static string Play(string lines)
    {
        StringWriter output = new StringWriter();
        Program.Run(new StringReader(lines), output);
        return output.ToString();
    }

    //One press every 0.05 s
    private static string Presses(string button, float from, int count)
    {
        string lines = "";
        for (int i = 0; i < count; i++)
            lines += FormattableString.Invariant($"{from + i * 0.05f} {button}\n");
        return lines;
    }

    private static AudioSource Song()
    {
        return GameObject.FindGameObjectWithTag("MainCamera").GetComponent<AudioSource>();
    }

    private static SpriteRenderer Renderer(string name)
    {
        return GameObject.Find(name).GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Only clones with an enabled renderer count, so hidden pooled objects are left out.
    /// </summary>
    private static GameObject[] Shown(string name)
    {
        return Engine.scene.FindAll(obj => obj.name == name && obj.GetComponent<SpriteRenderer>().enabled).ToArray();
    }

    private GameObject DisplayOf(int beat)
    {
        // This matches by reference to the beat object and gives null when no shown display holds
        // that beat.
        return Array.Find(Shown("BeatDisplay(Clone)"), obj => obj.GetComponent<BeatDisplay>().assignedBeat == master.beats[beat]);
    }

    [Fact]
    public void AnyKeyRaisesTheCurtainThenThePlayStarts()
    {
        Transform curtain = master.curtain.transform;
        // The output is one line per state entered, each with the time it began.
        Assert.Equal("0 TitleScreen\n0.5 IntroTransition\n", Play("0.5 A").Replace("\r", ""));

        Play("1.5 show");
        // Between the key at 0.5 and 2.6, the curtain is still partway up.
        Assert.InRange(curtain.position.y, 4, 6);
        Assert.InRange(Renderer("Instructions").color.a, 0.2f, 0.3f);
        Play("2.6 show");
        Assert.True(curtain.position.y >= master.curtianMaxHeight);
        Assert.Equal(BeatMaster.PlayState.IntroTransition, master.curState);
        Assert.Empty(Shown("BeatDisplay(Clone)"));
        Assert.False(Song().isPlaying);

        Play("3.6 show");
        Assert.Equal(BeatMaster.PlayState.Play, master.curState);
        // Once Play begins, 49 beat displays are shown together.
        Assert.Equal(49, Shown("BeatDisplay(Clone)").Length);
        Assert.True(Song().isPlaying);
    }

    [Fact]
    public void HitsRaiseTheScoreAndErrorsLowerItUntilFailure()
    {
        // Beat 0 (up) is due about 4.03, so Up at 4.05 lands in its window.
        Play("0 A\n4.05 Up");
        Assert.Equal(master.pointsPerHit, master.currentScore);
        Play("5.05 Down");
        Assert.Equal(3, master.currentScore);
        // Right matches no due beat, so it costs one point.
        Play("5.5 Right");
        Assert.Equal(2, master.currentScore);
        // By 7.1, beat 2 (left, due about 6.03) went unpressed, and that costs one point.
        Play("7.1 show");
        Assert.Equal(1, master.currentScore);

        // These are eleven wrong Left presses from 7.2; each costs one point, so the score goes
        // from 1 to -10 while the play goes on.
        Play(Presses("Left", 7.2f, 11));
        Assert.Equal(-10, master.currentScore);
        Assert.Equal(BeatMaster.PlayState.Play, master.curState);
        // The twelfth wrong press ends the play.
        Play("7.8 Left");
        Assert.Equal(BeatMaster.PlayState.Failure, master.curState);
        Assert.False(Song().isPlaying);
    }

    [Fact]
    public void APressScoresOneBeatOnceAndLeavesNoEarlierBeatUnscored()
    {
        //The first two beats due together, the third and fourth both down
        Play("0 A\n3.5 show");
        // The changes are made during the intro, before any beat is due, so the presses below meet
        // the altered chart.
        master.beats[1].timeStamp = master.beats[0].timeStamp;
        master.beats[2].dir = master.beats[3].dir = Beat.Direction.down;

        Play("4.55 Down\n4.6 Down");
        Assert.Equal(0, master.currentScore);
        // Nothing is pressed by 5.2, and one more point is lost.
        Play("5.2 show");
        Assert.Equal(-1, master.currentScore);
        // Down at 6.5 falls in beat 2's window, which is now a down beat.
        Play("6.5 Down");
        Assert.Equal(0, master.currentScore);
    }

    [Fact]
    public void TheLaneScrollsReddensInTheWindowAndRecyclesDisplays()
    {
        Play("0 A\n3.5 show");
        GameObject first = DisplayOf(0);
        float x = first.transform.position.x;
        // At 4.03 beat 0 is due: its display has moved left and turned red, while beat 2, still
        // far off, stays black.
        Play("4.03 show");
        Assert.True(first.transform.position.x < x);
        Assert.True(first.GetComponent<SpriteRenderer>().color.r > 0.95f);
        Assert.Equal(Color.black, DisplayOf(2).GetComponent<SpriteRenderer>().color);

        // By 8, beat 0's display has been reused for beat 49, so the shown count stays at 49.
        Play("8 show");
        Assert.Null(DisplayOf(0));
        Assert.Same(first, DisplayOf(49));
        Assert.Equal(49, Shown("BeatDisplay(Clone)").Length);
    }

    [Fact]
    public void ErrorsThrowTomatoesThatSplatByThemselvesOrWhenClicked()
    {
        // These four errors at 3.2 to 3.35 throw no tomato; the assertion after the fifth, at 3.4,
        // expects exactly one.
        Play("0 A\n" + Presses("Right", 3.2f, 4));
        Assert.Empty(Shown("Tomato(Clone)"));
        Play("3.4 Right");
        GameObject landing = Assert.Single(Shown("Tomato(Clone)"));
        Assert.Equal(Color.white, landing.GetComponent<SpriteRenderer>().color);
        // Five more errors add at least one tomato besides the first.
        Play(Presses("Right", 3.45f, 5));
        GameObject clicked = Array.Find(Shown("Tomato(Clone)"), obj => obj != landing);

        Play("3.8 show");
        Vector3 start = landing.transform.position;
        Vector3 position = clicked.transform.position;
        // The stub engine sends OnMouseDown to the nearest handler within half its scale of the
        // point, so clicking at the tomato's own position hits it.
        Play(FormattableString.Invariant($"3.8 click {position.x} {position.y}"));
        Assert.Equal(Color.clear, clicked.GetComponent<SpriteRenderer>().color);
        Assert.Equal(10, clicked.GetComponent<ParticleSystem>().particleCount);

        // The unclicked tomato has moved and grown to about 1.4 by 4.3 without splatting yet; by
        // 4.5 it has splatted on its own.
        Play("4.3 show");
        Assert.NotEqual(start, landing.transform.position);
        Assert.InRange(landing.transform.localScale.x, 1.3f, 1.5f);
        Assert.Equal(0, landing.GetComponent<ParticleSystem>().particleCount);
        Play("4.5 show");
        Assert.Equal(Color.clear, landing.GetComponent<SpriteRenderer>().color);
        Assert.Equal(10, landing.GetComponent<ParticleSystem>().particleCount);

        Play("6 show");
        Assert.Empty(Shown("Tomato(Clone)"));
        int pooled = 0;
        // Popping until null counts every returned tomato. It also empties the pool, which is fine
        // only because the test ends here.
        while (master.tomatoPool.Pop() != null)
            pooled++;
        Assert.Equal(master.tomatoPool.maxCapacity, pooled);
    }

    [Fact]
    public void AfterFailureTheCurtainFallsAndAKeyReplaysFromTheFirstBeat()
    {
        // After one hit, twelve wrong Left presses from 4.2 bring on Failure.
        Play("0 A\n4.05 Up\n" + Presses("Left", 4.2f, 12));
        Assert.Equal(BeatMaster.PlayState.Failure, master.curState);
        Play("5.8 show");
        Assert.InRange(master.curtain.transform.position.y, 4, 6);
        Play("7 show");
        Assert.True(master.curtain.transform.position.y <= 0);

        // A key at 7.5 restarts the run, and by 9.7 the play is on again.
        Play("7.5 A\n9.7 show");
        Assert.Equal(BeatMaster.PlayState.Play, master.curState);
        Assert.True(Song().isPlaying);
        // Up at 10.55 scores the first beat again, and the score equals one hit, so it was reset
        // on replay.
        Play("10.55 Up");
        Assert.Equal(master.pointsPerHit, master.currentScore);
    }

    [Fact]
    public void TheWidgetsFollowTheScoreAndThePlay()
    {
        Transform scoreBar = GameObject.Find("ScoreBar").transform;
        Material background = GameObject.Find("Background").GetComponent<MeshRenderer>().material;
        SpriteRenderer spotLight = Renderer("SpotLight");
        Play("0 A\n3 show");
        // Before Play, the background is not scrolling and the spotlight is invisible.
        Assert.Equal(0, background.GetTextureOffset("_MainTex").x);
        Assert.Equal(0, spotLight.color.a);

        Play("3.5 show");
        float offset = background.GetTextureOffset("_MainTex").x;
        Assert.True(offset > 0);
        Assert.InRange(spotLight.color.a, 0.3f, 0.7f);
        Play("4.05 Up\n4.6 show");
        // After one hit the bar's width is 0.429; by 7.5, after the missed beat, it is 0.39 minus
        // a tenth of 0.39.
        Assert.Equal(0.429f, scoreBar.localScale.x, 3);
        Assert.True(spotLight.color.a > 0.95f);
        Assert.True(background.GetTextureOffset("_MainTex").x > offset);
        Play("6.5 show");
        Assert.InRange(spotLight.color.a, 0.3f, 0.7f);
        Play("7.5 show");
        Assert.Equal(0, spotLight.color.a);
        Assert.Equal(0.39f - 0.039f, scoreBar.localScale.x, 3);
    }

    [Fact]
    public void TheDancerReachesForTheTargetsAndChangesHead()
    {
        Dance dance = GameObject.Find("Dancer").GetComponent<Dance>();
        // All four directions at once push each limb toward its target.
        Play("0 A\n3.5 Right\n3.5 Left\n3.5 Up\n3.5 Down");
        Vector2 rightTarget = dance.rightTarget.transform.position;
        Vector2 leftTarget = dance.leftTarget.transform.position;
        // Each force is the target minus that limb's offset from the dancer, times armVelocity for
        // the hands or legVelocity for the lower legs.
        Assert.Equal((rightTarget - new Vector2(1, 0)) * dance.armVelocity, GameObject.Find("HandRight").GetComponent<Rigidbody2D>().totalForce);
        Assert.Equal((leftTarget - new Vector2(-1, 0)) * dance.armVelocity, GameObject.Find("HandLeft").GetComponent<Rigidbody2D>().totalForce);
        Assert.Equal((rightTarget - new Vector2(0.5f, -2)) * dance.legVelocity, GameObject.Find("LegLowerRight").GetComponent<Rigidbody2D>().totalForce);
        Assert.Equal((leftTarget - new Vector2(-0.5f, -2)) * dance.legVelocity, GameObject.Find("LegLowerLeft").GetComponent<Rigidbody2D>().totalForce);

        Play("6.9 show");
        Assert.Equal("Head", Renderer("Head").sprite.name);
        Play("7.2 show");
        // By 7.2 the head shows one of the four alternate images.
        Assert.Contains(Renderer("Head").sprite, new[] { dance.img0, dance.img1, dance.img2, dance.img3 });
    }
}
