using System;

/// <summary>A position of the crafting preview.</summary>
[Serializable]
public class LocatePosition
{
    public float X;
    public float Y;
    public float Z;

    public LocatePosition(float x, float y, float z)
    {
        X = x;
        Y = y;
        Z = z;
    }
}
