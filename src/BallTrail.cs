/*
 * Shows or hides a trail's UI Image through its enabled flag; also holds a sprite array.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallTrail : MonoBehaviour 
{
	public Image TrailImage;
	public Sprite[] SpriteSequence;

	public void TurnOnTrailImage () 
	{
		TrailImage.enabled = true;
	}

	public void TurnOffTrailImage ()
	{
		TrailImage.enabled = false;
	}
}
