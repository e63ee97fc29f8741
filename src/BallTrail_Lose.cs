/*
 * Extends the trail base with one inspector-set frame interval.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallTrail_Lose : BallTrail 
{
	public float FrameInterval;
}
