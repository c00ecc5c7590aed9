using UnityEngine;

/// <summary>
/// Keeps the first piece under the source active every frame while it lies there.
/// </summary>
public class WaterSource : MonoBehaviour
{
    public LayerMask rayAccepter;
    private Transform forward, centre;
    private RaycastHit hitForward, hitcentre;

    private void Start()
    {
        centre = this.transform.Find("rayCaster");
        forward = this.transform.Find("rayCaster").gameObject.transform.Find("forward");
    }

    private void Update()
    {
        Debug.DrawRay(centre.position, -centre.up * 3f, Color.red);
        Debug.DrawRay(forward.position, -forward.up * 3f, Color.red);
        // The centre ray takes precedence. The forward ray is tried only when nothing lies
        // directly beneath. A hit must be a child of a WaterFlow or WaterFlowController piece with a
        // first child.
        if (Physics.Raycast(centre.position, -centre.up, out hitcentre, 3f, rayAccepter))
        {
            if (hitcentre.transform.parent.gameObject.GetComponent<WaterFlow>())
                hitcentre.transform.parent.gameObject.GetComponent<WaterFlow>().activated = true;
            else
                hitcentre.transform.parent.gameObject.GetComponent<WaterFlowController>().activated = true;
            hitcentre.transform.GetChild(0).gameObject.SetActive(true);
        }
        else if (Physics.Raycast(forward.position, -forward.up, out hitForward, 3f, rayAccepter))
        {
            if (hitForward.transform.parent.gameObject.GetComponent<WaterFlow>())
                hitForward.transform.parent.gameObject.GetComponent<WaterFlow>().activated = true;
            else
                hitForward.transform.parent.gameObject.GetComponent<WaterFlowController>().activated = true;
            hitForward.transform.GetChild(0).gameObject.SetActive(true);
        }
    }
}
