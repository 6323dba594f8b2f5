/*
 * Fades a GUIText's material alpha from startAlpha to endAlpha over time seconds. Start keeps the
 * material's RGB and applies startAlpha. happen restarts the clock, and Update interpolates
 * linearly until the time is up, then snaps to endAlpha.
 */
using System.Xml.Serialization;
using UnityEngine;

public class FadeAlphaEffect:Effect {
        public GUIText text;
        public float startAlpha;
        public float endAlpha;
        public float time;

        protected float currentTime;
        protected Material material;
        protected bool fading = false; 
        protected Color sColor;
        public override string Type(){
                return "FadeAlpha";
        }

        void Start(){
                material = text.material;
                // Only the RGB of sColor is used afterwards; its alpha is ignored.
                sColor = new Color(material.color.r, material.color.g, material.color.b);
                material.color = new Color(sColor.r, sColor.g, sColor.b, startAlpha);
        }

        void Update() {
                if (fading) {
                        // Time.deltaTime is scaled, so the fade halts while timeScale is 0.
                        currentTime += Time.deltaTime;
                        // Example: startAlpha 0, endAlpha 1, time 2. After 0.5 s the alpha is 0 +
                        // 0.25 * 1 = 0.25. With time at 0 or below, the first Update jumps
                        // straight to endAlpha.
                        if (currentTime < time)
                                material.color = new Color(sColor.r, sColor.g, sColor.b, startAlpha + (currentTime / time) * (endAlpha - startAlpha));
                        else {
                                fading = false;
                                material.color = new Color(sColor.r, sColor.g, sColor.b, endAlpha);
                        }
                        
                }
        }

        public override void happen() {
                fading = true;
                currentTime = 0;
        }
}
