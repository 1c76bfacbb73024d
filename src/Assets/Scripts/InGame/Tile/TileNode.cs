/*
 * Drives a buildable tile. Setting IsEmpty raises or lowers the tile's own transform through a
 * per-frame coroutine and hides or shows its child sprite marker. IsTouchPosTowerToBuild hides the
 * marker while a tower is being placed and restores it only on an empty tile. A running animation
 * is stopped before a new one starts, so the latest state change is the one that plays out.
 * Generate adds a child sprite object carrying TowerBuildAnimation.
 */
using UnityEngine;
using System.Collections;

public class TileNode : MonoBehaviour
{
    private float rangeMove = 2f;
    private Transform platform;
    private bool anim = false;
    private GameObject mySpriteRenderer;
    public MeshRenderer currentMat;
    private Coroutine myCoroutine;
    public bool IsTouchPosTowerToBuild
    {
        get
        {
            return touchPosTowerToBuild;
        }
        set
        {
            touchPosTowerToBuild = value;
            if (touchPosTowerToBuild)
            {
                mySpriteRenderer.SetActive(false);
            }
            else
            {
                // The marker stays hidden while a tower occupies the tile, even after placement
                // ends.
                if(IsEmpty) { mySpriteRenderer.SetActive(true); }
            }              
        }
    }
    private bool touchPosTowerToBuild;
    private bool empty = true;
    public bool IsEmpty // IsEmpty = true means the tile is empty -> IsEmpty = false means the tile has a tower already
    {
        get
        {
            return empty;
        }
        set
        {
            empty = value;
            if (empty)
            {
                RemoveTower();
            }
            else
            {
                AddTower();
            }
        }
    }

    private void Awake()
    {
        platform = GetComponent<Transform>();
        currentMat = GetComponent<MeshRenderer>();
        // Needs at least one SpriteRenderer among the children; the first one found becomes the
        // marker.
        mySpriteRenderer = GetComponentInChildren<SpriteRenderer>().gameObject;
    }

    public void Generate()
    {
        GameObject particle = new GameObject("ParticleSystem");
        particle.transform.SetParent(transform);
        particle.transform.localPosition = new Vector3(0, 0.2f, 0);
        // Rotated 90 degrees on X so the sprite lies flat over the tile.
        particle.transform.localRotation = Quaternion.Euler(90, 0, 0);
        particle.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        particle.AddComponent<SpriteRenderer>();
        particle.AddComponent<TowerBuildAnimation>();
    }
    private void AddTower()
    {
        empty = false;
        // Stopping the old coroutine keeps a rise and a fall from moving the tile in opposite
        // directions at the same time.
        if (myCoroutine != null) { StopCoroutine(myCoroutine); }
        myCoroutine = StartCoroutine(Anim());
        mySpriteRenderer.SetActive(false);
    }

    private void RemoveTower()
    {
        empty = true;
        if (myCoroutine != null) { StopCoroutine(myCoroutine); }
        myCoroutine = StartCoroutine(Anim(true));
        mySpriteRenderer.SetActive(true);
    }

    private IEnumerator Anim(bool reverse = false)
    {
        // Moves 0.05 units per frame. Rising from 0 to rangeMove 2 takes about 40 frames, after
        // which y is snapped to exactly 2; lowering snaps y to 0.
        float change = 0.05f;
        if (reverse) { change *= -1; }
        anim = true;
        while (anim)
        {
            platform.localPosition = new Vector3(platform.localPosition.x, platform.localPosition.y + change, platform.localPosition.z);
            if (platform.localPosition.y >= rangeMove && !reverse)
            {
                anim = false;
                platform.localPosition = new Vector3(platform.localPosition.x, rangeMove, platform.localPosition.z);
            }
            else if (platform.localPosition.y <= 0 && reverse)
            {
                anim = false;
                platform.localPosition = new Vector3(platform.localPosition.x, 0, platform.localPosition.z);
            }
            yield return null;
        }
    }
}
