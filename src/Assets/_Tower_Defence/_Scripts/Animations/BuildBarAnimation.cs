/*
 * Fills or drains a UI slider over a given time while the tower's Shoot component is held in the
 * Waiting state, then gives Shoot the requested state and hides the bar. SetUpAnimation is the
 * entry point: it sets the duration, direction and start value that the coroutine reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuildBarAnimation : MonoBehaviour
{
    public Slider bar;
    float buildingTime; //Duration until animation stops
    int sign;
    float speed;

    private void Awake()
    {
        bar.gameObject.SetActive(false);
    }

    IEnumerator Animation(State_Tower type_Animation, bool reverse = false)
    {
        float builtDuration = 0;
        bar.gameObject.SetActive(true);
        // maxValue was set to buildingTime, so the speed is always 1 value per second. For
        // example, a 3 s build gives maxValue 3 and speed 1.
        speed = bar.maxValue / buildingTime;
        while (true)
        {
            builtDuration += Time.deltaTime;
            bar.value += Time.deltaTime * sign * speed;
            // The loop ends on elapsed time, not on the bar's value. The slider clamps any value
            // that goes past its range on the last frame.
            if (builtDuration >= buildingTime)
            {
                break;
            }
            yield return null;
        }
        GetComponent<Shoot>().SetStateTower(type_Animation);
        bar.gameObject.SetActive(false);
    }

    public void SetUpAnimation(State_Tower type_Animation, float _buildingTime, bool _reverse = false)
    {
        // Waiting keeps the tower from firing until the coroutine sets the final state.
        GetComponent<Shoot>().SetStateTower(State_Tower.Waiting);
        buildingTime = _buildingTime;
        bar.maxValue = buildingTime;
        if (!_reverse)
        {
            bar.value = 0;
            sign = 1;
        }
        else
        {
            bar.value = buildingTime;
            sign = -1;
        }
        StartCoroutine(Animation(type_Animation, _reverse));
    }

}
