/*
 * Holds no code; its RequireComponent attributes make Unity add each listed tower component with
 * it and block removing them while it is attached.
 */
using UnityEngine;

[RequireComponent(typeof(UITowerLvUpgrade))]
[RequireComponent(typeof(UITowerUpgradeAnimation))]
[RequireComponent(typeof(UITowerController))]
[RequireComponent(typeof(AnimTowerRange))]
[RequireComponent(typeof(BuildBarAnimation))]
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(FieldOrView))]
[RequireComponent(typeof(Tower))]
public class Tower_Config : MonoBehaviour
{
}
