/*
 * Plays the upgrade cue. Anim starts the coroutine and the particle system together. The coroutine
 * shows imgUp at its local origin, raises it at 2.5 / 0.5 = 5 units per second for 0.5 seconds,
 * about 2.5 units, then hides it. Awake hides the image beforehand.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UITowerUpgradeAnimation : MonoBehaviour
{
    public Image imgUp;

    float time, speed;
    float offsetY = 2.5f;
    float timeAnimation = 0.5f;

    public ParticleSystem myParticleAnim;

    void Awake()
    {
        imgUp.enabled = false;
    }

    IEnumerator AnimTowerUpgrade()
    {
        float value = 0.0f;
        imgUp.enabled = true;

        imgUp.transform.localPosition = Vector3.zero;
        speed = offsetY / timeAnimation;
        time = 0f;

        while (true)
        {

            time += Time.deltaTime;
            value += Time.deltaTime * speed;
            imgUp.transform.localPosition = new Vector3(imgUp.transform.localPosition.x, value,
                imgUp.transform.localPosition.z);

            if (time >= timeAnimation)
                break;

            yield return null;
        }

        imgUp.enabled = false;
    }

    public void Anim()
    {
        StartCoroutine(AnimTowerUpgrade());
        myParticleAnim.Play();

    }
}
