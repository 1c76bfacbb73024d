using UnityEngine;

// The tower's field of view; Tower_Config requires it on every tower, and nothing reads from it.
public class FieldOrView : MonoBehaviour
{
}
