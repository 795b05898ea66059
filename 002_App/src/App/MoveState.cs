using UnityEngine;

namespace App
{
/// <summary>
/// Value type, so assigning or passing it copies Time and Position.
/// </summary>
public struct MoveState
{
public float Time;
public Vector2 Position;
}
}
