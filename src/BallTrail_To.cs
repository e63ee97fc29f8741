/*
 * Extends the trail base with a frame index, sequence string and two intervals.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallTrail_To : BallTrail 
{
	public int TouchTableFrame;
	public string LoseBallSequence;
	public float MiddleFrameInterval;
	public float ManSideFrameInterval;
}
