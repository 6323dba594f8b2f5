/*
 * A serializable spline point: a position with incoming and outgoing control points, a width
 * multiplier and a natural flag; Clone copies every field into a new instance.
 */
using UnityEngine;

[System.Serializable]
public class RageSplinePoint
{
    public Vector3 point;
    public Vector3 inCtrl;
    public Vector3 outCtrl;
    public bool natural;
    public float widthMultiplier = 1f;

    public RageSplinePoint( Vector3 point, Vector3 inCtrl, Vector3 outCtrl, float width, bool natural )
    {
        this.point = point;
        this.inCtrl = inCtrl;
        this.outCtrl = outCtrl;
        this.widthMultiplier = width;
        this.natural = natural;
    }

    public RageSplinePoint Clone()
    {
        return new RageSplinePoint( point, inCtrl, outCtrl, widthMultiplier, natural );
    }
}
