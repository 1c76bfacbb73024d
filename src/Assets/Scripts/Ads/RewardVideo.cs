/*
 * Implements IAdvertisementHandler with empty virtual Finished and Failed callbacks for subclasses
 * to override.
 */
using UnityEngine;

public class RewardVideo : MonoBehaviour, IAdvertisementHandler
{
    public virtual void Finished()
    {

    }

    public virtual void Failed()
    {

    }
}
