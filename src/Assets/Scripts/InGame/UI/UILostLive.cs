/*
 * Restarts the LostLive clip from its first frame, even if the clip is already playing.
 */
using UnityEngine;

public class UILostLive : MonoBehaviour
{
    public Animation anim;
    private string anim_play = "LostLive";
    public void Reuse()
    {
        anim.clip = anim.GetClip(anim_play);
        anim.Rewind();
        anim.Sample();
        anim.Play();
    }
}
