using UnityEngine;

namespace App
{
/// <summary>
/// Value type, so assigning or passing it copies Speed and Offset.
/// </summary>
public struct MoveState
{
public float Speed;
public Vector2 Offset;
}
}
