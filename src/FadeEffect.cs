/*
 * Fades out the RageSpline shapes on the targets when triggered. Start records each target's two
 * fill alphas. After happen, each Update lowers a shared factor by fadeFactor. Fill alphas become
 * the factor times their recorded values, both outline alphas become the factor itself, and each
 * mesh is rebuilt. The alpha arrays are indexed in step with targets, so targets must keep its
 * length after Start.
 */
using System.Xml.Serialization;
using UnityEngine;

public class FadeEffect:Effect {
    public GameObject[] targets;

    protected bool canStart = false;
    protected float[] initialAlpha1;
    protected float[] initialAlpha2;
    protected float currentAlpha = 1f;
    public float fadeFactor = 0.02f;
    public override string Type(){
        return "Fade";
    }

    void Start()
    {
        // Entries that are null or lack a RageSpline keep 0 here and are skipped again in Update.
        initialAlpha1 = new float[targets.Length];
        initialAlpha2 = new float[targets.Length];
        for(int i=0;i!=targets.Length;++i)
        {
            GameObject go = targets[i];
            if (go == null)
                continue;

            IRageSpline rs = go.GetComponent<RageSpline>();
            if (rs == null)
                continue;

            initialAlpha1[i] = rs.GetFillColor1().a;
            initialAlpha2[i] = rs.GetFillColor2().a;

        }
    }

    void Update()
    {
        // Stops once the factor is no longer above 0. With the default 0.02 that takes about 50
        // frames, since the step is per frame, not per second.
        if (canStart && currentAlpha > 0f)
        {
            currentAlpha -= fadeFactor;
            for (int i = 0; i != targets.Length; ++i)
            {
                GameObject go = targets[i];
                if (go == null)
                    continue;

                IRageSpline rs = go.GetComponent<RageSpline>();
                if (rs == null)
                    continue;

                Color c;

                c = rs.GetFillColor1();
                // Example: a recorded fill alpha of 0.8 at factor 0.5 gives 0.4.
                c.a = currentAlpha * initialAlpha1[i];
                rs.SetFillColor1(c);

                c = rs.GetFillColor2();
                c.a = currentAlpha * initialAlpha2[i];
                rs.SetFillColor2(c);

				c = rs.GetOutlineColor1();
                // Outline alpha is not scaled by its starting value, so a half-transparent outline
                // jumps to the factor on the first frame.
                c.a = currentAlpha;
                rs.SetOutlineColor1(c);

				c = rs.GetOutlineColor2();
                c.a = currentAlpha;
                rs.SetOutlineColor2(c);

                rs.RefreshMesh(false, false, false);
            }
        }
    }

    public override void happen()
    {
        canStart = true;
    }
}
