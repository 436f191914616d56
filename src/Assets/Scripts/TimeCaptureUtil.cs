/*
 * Records beat charts by hand. Backspace toggles the main camera's audio and restarts the clock on
 * each play. Space records the elapsed seconds, and Return writes every recorded time to a new
 * numbered file.
 */
using UnityEngine;

using System.Globalization;
using System.IO;
using System.Collections.Generic;

public class TimeCaptureUtil : MonoBehaviour
{

    List<float> timeStamps;
    float songStartTime;
    GameObject mainCamera;

    // Use this for initialization
    void Start()
    {
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera");

        timeStamps = new List<float>();
        songStartTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Backspace))
        {
            AudioSource source = mainCamera.GetComponent<AudioSource>();
            if (source.isPlaying)
                source.Stop();
            else
            {
                songStartTime = Time.time;
                source.Play();
            }
        }

        if (Input.GetKeyDown(KeyCode.Space))
        {
            // The list is never cleared, so each dump contains every time recorded so far, across
            // restarts.
            timeStamps.Add(Time.time - songStartTime);
        }

        if (Input.GetKeyDown(KeyCode.Return))
        {
            DumpTimeStampsToFile();
        }
    }

    private void DumpTimeStampsToFile()
    {
        int fileIndex = 0;
        // Picks the first unused index: if files 0 and 1 exist, this writes timeStampCapture2.txt.
        // BeatInput only reads file 0.
        while (File.Exists("timeStampCapture" + fileIndex + ".txt"))
            fileIndex++;

        using (StreamWriter fileWrite = new StreamWriter("timeStampCapture" + fileIndex + ".txt", true))
        {
            foreach (float time in timeStamps)
            {
                // Invariant culture writes '.' decimals, which BeatInput parses the same way.
                fileWrite.WriteLine(time.ToString(CultureInfo.InvariantCulture));
            }
        }
    }
}
