/*
 * The game's sound effects, played as one-shots on one AudioSource.
 */
using UnityEngine;

public class Audios : MonoBehaviour
{
    public AudioSource SfxSource;

    public AudioClip PingPongPlayer;
    public AudioClip PingPongEnemy;
    public AudioClip ManAUseForce;
    public AudioClip Lose;
    public AudioClip Herray;

    public void PlaySfx(AudioClip clip)
    {
        SfxSource.PlayOneShot(clip);
    }
}
