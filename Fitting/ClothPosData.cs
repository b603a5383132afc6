/*
 * Control point: position xy and coefficient axs, matched by nearest distance.
 */
using UnityEngine;

[System.Serializable]
public sealed class ClothPosData
{
    public Vector2 xy;
    public float axs;
}
