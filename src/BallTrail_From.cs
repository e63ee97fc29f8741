/*
 * Extends the trail base with inspector-set frame indices, a sequence name string and two frame
 * intervals.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallTrail_From : BallTrail 
{
	public int HitBackStartFrame;
	public int HitBackEndFrame;
	public int TouchTableFrame;
	public int ChangeToLoseTrailFrame;
	public string LoseBallSequence;
	public float MiddleFrameInterval;
	public float ManSideFrameInterval;
}
