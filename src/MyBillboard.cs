using UnityEngine;

public class MyBillboard : MonoBehaviour {

    /* 
    For some reason billboards in nested canvasses dont work the same,
    I wrote this funtion so that there would be a billboard facing the active camera with the highest depth.
    */
    private Camera lookAt; // looks towards the active camera with the highest depth
    void Update() {
        // Starts below any camera depth expected in the scene.
        float maxDepth = -999f; // deeper layered cameras dominate displayed screen
        Camera[] cameras = FindObjectsOfType<Camera>();
        
        // find the camera with the highest depth that is active
        foreach (Camera c in cameras) {
            // Disabled cameras are skipped; the highest depth is drawn last and so is what the
            // player sees.
            if (c.enabled && c.depth > maxDepth) {
                lookAt = c;
                maxDepth = c.depth;
            }
        }
        // If no enabled camera is found, the camera from an earlier frame is kept.
        if (lookAt != null)
            transform.LookAt(lookAt.transform);
    }
}
