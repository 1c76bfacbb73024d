/*
 * Holds a portal's id and a flag for whether its off-screen indicator is suppressed; img and
 * position are filled in by UIPortalPositionAnim.
 */
using UnityEngine;
using UnityEngine.UI;

public class PortalInformation : MonoBehaviour
{
    public int portalID;
    [HideInInspector]
    public Transform position;
    [HideInInspector]
    public Image img;
    [HideInInspector]
    public bool disable;
    public void Disable()
    {
        disable = true;
        img.enabled = false;
    }

    public void Enable()
    {
        disable = false;
    }
}
