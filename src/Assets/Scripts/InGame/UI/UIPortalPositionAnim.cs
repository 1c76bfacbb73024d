/*
 * Shows an indicator at the screen edge for each PortalInformation in the scene whose portal lies
 * off screen. Awake caches the screen size and finds the portals. StartAnim, run from Start once
 * the game tutorial is done, creates one image per portal and starts a per-frame tracking
 * coroutine for each. ActiveUIPortalPositionByIndex picks which portals are tracked; the others
 * have their image hidden and their coroutine idles.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIPortalPositionAnim : MonoBehaviour
{
    public GameObject prefabPortalImg;
    public Transform container;
    private PortalInformation[] portalInfo;
    public static UIPortalPositionAnim instance;
    private int width;
    private int height;
    private int offset = 20;
    private float sizeImg;
    private int margin;
    private Vector3 screenPos;
    void Awake()
    {
        instance = this;
        width = Screen.width;
        height = Screen.height;
        FillPortalInformation();
    }

    private void FillPortalInformation()
    {
        portalInfo = FindObjectsOfType(typeof(PortalInformation)) as PortalInformation[];
        for (int i = 0; i < portalInfo.Length; i++)
        {
            portalInfo[i].position = portalInfo[i].transform;
        }
    }

    void Start()
    {
        if (LoadData.instance.itemDB.IsTutorialDone(Type_Tutorial.Game_Tutorial))
        {
            StartAnim();
        }
    }

    public void StartAnim()
    {
        for (int i = 0; i < portalInfo.Length; i++)
        {
            Image img = Instantiate(prefabPortalImg, container).GetComponent<Image>();           
            portalInfo[i].img = img;
            StartCoroutine(Anim(img, portalInfo[i].position, i));
        }
        // At first, only portals with id 0 are tracked.
        ActiveUIPortalPositionByIndex(0);
    }

    IEnumerator Anim(Image img, Transform target, int pos)
    {
        sizeImg = img.rectTransform.rect.width;    
        while (true)
        {
            if (target != null && !portalInfo[pos].disable)
            {
                screenPos = Camera.main.WorldToScreenPoint(target.position);
                // A negative z means the portal is behind the camera; the image then keeps its
                // last state and position.
                if (screenPos.z >= 0)
                {
                    // The on-screen test allows offset (20 px) beyond the left, right and bottom
                    // edges, but stops offset short of the top edge.
                    if (screenPos.x < width + offset && screenPos.x > -offset && screenPos.y < height - offset && screenPos.y > -offset)
                    {
                        img.enabled = false;
                    }
                    else
                    {
                        img.enabled = true;
                        // Clamping by half the image width keeps the image fully inside the
                        // screen: with width 1920 and a 100 px image, x = 2500 becomes 1870.
                        screenPos = new Vector3(Mathf.Clamp(screenPos.x, sizeImg / 2, width - sizeImg / 2), Mathf.Clamp(screenPos.y, sizeImg / 2, height - sizeImg / 2 - margin), 0);
                        img.transform.position = screenPos;
                    }
                }
            }
            yield return null;
        }
    }

    public void ActiveUIPortalPositionByIndex(int _pathID)
    {
        for (int i = 0; i < portalInfo.Length; i++)
        {
            if (portalInfo[i].portalID == _pathID)
            {
                portalInfo[i].Enable();
            }
            else
            {
                portalInfo[i].Disable();
            }
        }
    }
}
