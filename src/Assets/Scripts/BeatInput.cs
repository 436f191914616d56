/*
 * Builds beat charts. GetBeatInput reads timeStampCapture0.txt from the working directory, the
 * file format TimeCaptureUtil writes, and turns each non-blank line into a beat with a 1 second
 * window. Directions cycle through up, down, left and right in line order. GetDebugBeats returns a
 * fixed chart with one beat per second instead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public class BeatInput
{
    public static List<Beat> GetBeatInput()
    {
        List<Beat> beatList = new List<Beat>();
        //Generate the list of beats from a stream. Uses TimeStampCapture0 as the default (with hardCoded 1 second time window)
		using (StreamReader sr = new StreamReader("timeStampCapture0.txt"))
		{
			// Counts only parsed lines, so blank lines do not shift the direction cycle: the fifth
			// time gets index 4, and 4 % 4 = 0 gives up.
			int index = 0;
			while (!sr.EndOfStream)
			{
				string line = sr.ReadLine();
				if (string.IsNullOrWhiteSpace(line))
					continue;
				// InvariantCulture matches the '.' decimal separator that TimeCaptureUtil writes.
				// A non-numeric line makes Convert.ToSingle throw, and the using block still
				// disposes the reader.
				float time = Convert.ToSingle(line, CultureInfo.InvariantCulture);
                // The cast relies on Beat.Direction being declared in the order up, down, left,
                // right.
                beatList.Add(new Beat(time, 1f, (Beat.Direction)(index%4)));
                index++;
			}
		}
    	return beatList;
    }
	
	/// <summary>
	/// Beats run from 1.4 s to 25.4 s, one second apart. The first has a 0 window and the rest have
	/// 1 second.
	/// </summary>
	public static List<Beat> GetDebugBeats()
    {
    	List<Beat> beatList = new List<Beat>();
    	
    	beatList.Add(new Beat(1.4f,0.0f,Beat.Direction.up));
		beatList.Add(new Beat(2.4f,1.0f,Beat.Direction.up));
		beatList.Add(new Beat(3.4f,1.0f,Beat.Direction.down));
		beatList.Add(new Beat(4.4f,1.0f,Beat.Direction.down));
		beatList.Add(new Beat(5.4f,1.0f,Beat.Direction.left));
		beatList.Add(new Beat(6.4f,1.0f,Beat.Direction.right));
		beatList.Add(new Beat(7.4f,1.0f,Beat.Direction.left));
		beatList.Add(new Beat(8.4f,1.0f,Beat.Direction.right));
		
		beatList.Add(new Beat(9.4f,1.0f,Beat.Direction.up));
		
beatList.Add(new Beat(10.4f,1.0f,Beat.Direction.up));
beatList.Add(new Beat(11.4f,1.0f,Beat.Direction.up));
beatList.Add(new Beat(12.4f,1.0f,Beat.Direction.up));
beatList.Add(new Beat(13.4f,1.0f,Beat.Direction.up));
beatList.Add(new Beat(14.4f,1.0f,Beat.Direction.up));
beatList.Add(new Beat(15.4f,1.0f,Beat.Direction.up));
beatList.Add(new Beat(16.4f,1.0f,Beat.Direction.up));
beatList.Add(new Beat(17.4f,1.0f,Beat.Direction.up));
beatList.Add(new Beat(18.4f,1.0f,Beat.Direction.up));
beatList.Add(new Beat(19.4f,1.0f,Beat.Direction.up));
beatList.Add(new Beat(20.4f,1.0f,Beat.Direction.up));
beatList.Add(new Beat(21.4f,1.0f,Beat.Direction.up));
beatList.Add(new Beat(22.4f,1.0f,Beat.Direction.up));
beatList.Add(new Beat(23.4f,1.0f,Beat.Direction.up));
beatList.Add(new Beat(24.4f,1.0f,Beat.Direction.up));
beatList.Add(new Beat(25.4f,1.0f,Beat.Direction.up));
		
		return beatList;
    } 
}
