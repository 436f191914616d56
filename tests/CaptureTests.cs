/*
 * Records beat times in the capture scene, checks the file it writes, and then reads a captured
 * file back as the game's chart. Each test first moves to a new empty temporary folder and builds
 * the capture scene there, so the files it writes and reads start from nothing. Input runs through
 * GameTests.Play. The second test switches the current culture to one with a comma decimal point
 * while recording and parsing, then builds the game scene in the same folder.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

//The capture scene as the example builds it, in an empty working directory
public class CaptureTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test gets its own folder and a freshly
    /// built capture scene.
    /// </summary>
    public CaptureTests()
    {
        Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
        Program.BuildCapture();
    }

    [Fact]
    public void BackspaceStartsTheClockSpaceRecordsAndReturnWritesTheFirstFreeFile()
    {
        // A file with index 0 already exists, so the recording must go to the next free name,
        // index 1.
        File.WriteAllText("timeStampCapture0.txt", "9\n");
        GameTests.Play("0.5 Backspace\n1 Space\n1.75 Space\n2 Return");
        Assert.True(GameObject.FindGameObjectWithTag("MainCamera").GetComponent<AudioSource>().isPlaying);

        string[] lines = File.ReadAllLines("timeStampCapture1.txt");
        Assert.Equal(2, lines.Length);
        // Times are kept relative to the Backspace at 0.5: Space at 1 gives 0.5, and Space at 1.75
        // gives 1.25.
        Assert.Equal(0.5f, Convert.ToSingle(lines[0]), 3);
        Assert.Equal(1.25f, Convert.ToSingle(lines[1]), 3);
    }

    [Fact]
    public void TheGameReadsACapturedChartOneBeatALine()
    {
        //Where the locale writes a comma for the decimal point; a blank line ends the file
        CultureInfo culture = CultureInfo.CurrentCulture;
        // This clones the invariant culture so that only the two separators differ from it.
        CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        comma.NumberFormat.NumberGroupSeparator = ".";
        CultureInfo.CurrentCulture = comma;
        GameTests.Play("0 Backspace\n1 Space\n2 Space\n3.5 Space\n4 Space\n5 Space\n6 Return");
        File.AppendAllText("timeStampCapture0.txt", "\n");
        List<Beat> beats = BeatInput.GetBeatInput();
        // The culture is restored before any assertion, so a failing assert cannot leave the comma
        // culture set for later tests.
        CultureInfo.CurrentCulture = culture;

        Assert.Equal(5, beats.Count);
        Assert.Equal(new[] { Beat.Direction.up, Beat.Direction.down, Beat.Direction.left, Beat.Direction.right, Beat.Direction.up },
            beats.ConvertAll(beat => beat.dir));
        // With Backspace at 0, the third Space at 3.5 is stored as 3.5 unchanged.
        Assert.Equal(3.5f, beats[2].timeStamp, 3);
        Assert.All(beats, beat => Assert.Equal(1f, beat.timeWindow));

        // The game is built in the same temporary folder, so it finds the file that was just
        // captured.
        Program.BuildGame();
        GameTests.Play("0 A\n3.6 show");
        Assert.Equal(BeatMaster.PlayState.Play, GameObject.FindGameObjectWithTag("BeatMaster").GetComponent<BeatMaster>().curState);
    }
}
