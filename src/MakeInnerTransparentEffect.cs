/*
 * When triggered, removes the fill from the RageSpline shape on each target and rebuilds its mesh.
 * Targets that are empty, destroyed or lack a RageSpline are skipped.
 */
using System.Xml.Serialization;
using UnityEngine;



public class MakeInnerTransparentEffect : Effect
{
    public GameObject[] targets;


    public override string Type()
    {
        return "MakeInnerTransparent";
    }

    public override void happen()
    {
        foreach (GameObject go in targets)
        {
            if (go != null)
            {
                IRageSpline rs = go.GetComponent<RageSpline>();
                if (rs != null)
                {
                    rs.SetFill(RageSpline.Fill.None);
					rs.RefreshMesh(true, false, false);
                }
            }
        }
    }
}
