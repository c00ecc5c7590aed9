/*
 * Steps this object's MeshFilter through meshCollectionLoop once, one mesh each time more than
 * AnimatingSpeed seconds have passed, then holds the last mesh; OnEnable rewinds, so each enabling
 * replays the sequence.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeshAnimator : MonoBehaviour
{
    public List<Mesh> meshCollectionLoop;

    private MeshFilter meshFilter;
    public GameObject waterSplash;
    public float AnimatingSpeed = 0.001f;
    private float lastTime;
    private int meshIndex;

    private void Start()
    {
        meshFilter = GetComponent<MeshFilter>();
        meshIndex = 0;
    }

    private void OnEnable() {
        meshIndex = 0;
    }

    private void LateUpdate()
    {
        if (Time.timeSinceLevelLoad > lastTime + AnimatingSpeed)
        {
            // Measured from this frame, so slow frames add no catch-up steps.
            lastTime = Time.timeSinceLevelLoad;
            if(meshIndex < meshCollectionLoop.Count) {
                meshFilter.sharedMesh = meshCollectionLoop[meshIndex];
                meshIndex++;
            }
        }
    }
}
