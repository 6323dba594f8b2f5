/*
 * Asks the main camera's CameraController to zoom to targetZoomSize over m_SmoothTime, once only.
 * happen only raises a flag, and the next Update makes the single Zoom call.
 */
using UnityEngine;

public class CameraZoomChangeEffect : Effect {
    public float targetZoomSize;
    public float m_SmoothTime = 2.0f;
    private bool zoom;
    private bool zoomed;
    private CameraController cam;

    public override string Type() {
        return "CameraZoomChange";
    }

    void Start() {
        cam = (Camera.mainCamera.GetComponent("CameraController") as CameraController);
    }

    void Update() {
        if (zoom && !zoomed) {
            if (cam != null)
                cam.Zoom(targetZoomSize, m_SmoothTime);
            // This is latched even when no controller was found, so the zoom is never retried.
            zoomed = true;
        }
    }

    public override void happen() {
        zoom = true;
    }
}
