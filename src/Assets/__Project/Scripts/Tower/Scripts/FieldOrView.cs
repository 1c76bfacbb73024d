using UnityEngine;

public class FieldOrView : MonoBehaviour
{
}
