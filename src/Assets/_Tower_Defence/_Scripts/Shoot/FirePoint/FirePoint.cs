/*
 * Wraps a Transform and exposes its world position and rotation, plus a bool flag that callers set
 * and read.
 */
using UnityEngine;

[System.Serializable]
public class FirePoint
{
    public Transform point;
    bool sign;
    public Vector3 GetPosition() { return point.position; }
    public Quaternion GetRotation() { return point.rotation; }
    public void SetSign(bool _sign) { sign = _sign; }
    public bool GetSign() { return sign; }
}
