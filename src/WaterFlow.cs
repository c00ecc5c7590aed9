/*
 * Passes water from piece to piece. An activated piece sets next about 0.3 seconds later, then,
 * while grounded, casts up to 3 units out of each side that GoActive flagged: a hit tagged end
 * activates its Finish, and any other hit activates its parent's WaterFlow and shows its first
 * child. An inactive piece clears next and switches off everything it reached on every frame, so
 * turning one piece off drains the chain after it. Refresh repeats that reset every 10 seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaterFlow : MonoBehaviour
{
    public LayerMask rayAccepter;

    private Transform forward, back, left, right;
    private RaycastHit hitForward, hitBack, hitLeft, hitRight;
    private Move move;

    public bool activated;
    public bool next;
    public bool goF, goB, goL, goR;

    public List<GameObject> temp;
    public List<GameObject> end;

    private void Start()
    {
        move = this.GetComponent<Move>();
        forward = this.transform.Find("rayCaster").gameObject.transform.Find("forward");
        back = this.transform.Find("rayCaster").gameObject.transform.Find("back");
        left = this.transform.Find("rayCaster").gameObject.transform.Find("left");
        right = this.transform.Find("rayCaster").gameObject.transform.Find("right");
        temp = new List<GameObject>();
        Invoke("Refresh", 10);
    }

    private void Update()
    {
        if (activated)
        {
            // Scheduled on every active frame, so several calls may be pending.
            Invoke("ModelEnable", 0.3f);
        }
        if (!activated)
        {
            ModelDisable();
        }

        if (Input.GetKeyDown("b"))
        {
            Debug.Break();
        }

        if(goF)
            RayCast(forward, hitForward);
        if(goB)
            RayCast(back, hitBack);
        if(goL)
            RayCast(left, hitLeft);
        if(goR)
            RayCast(right, hitRight);

    }

    private void RayCast(Transform rayPos, RaycastHit hitRay)
    {
        Debug.DrawRay(rayPos.position, rayPos.forward * 3f, Color.red);

        if (Physics.Raycast(rayPos.position, rayPos.forward, out hitRay, 3f, rayAccepter) && next && activated && move.grounded)
        {
            if (hitRay.transform.gameObject.CompareTag("end"))
            {
                hitRay.transform.gameObject.GetComponent<Finish>().activated = true;
                if(!end.Contains(hitRay.transform.gameObject))
                {
                    // Reaching a new end switches off ends recorded earlier; any still in a ray's
                    // path are switched on again by their next cast.
                    for(int i = 0; i < end.Count; i++)
                    {
                        end[i].transform.gameObject.GetComponent<Finish>().activated = false;
                    }
                    end.Add(hitRay.transform.gameObject);
                }
            }
            else
            {
                hitRay.transform.parent.gameObject.GetComponent<WaterFlow>().activated = true;
                hitRay.transform.GetChild(0).gameObject.SetActive(true);
                if (!temp.Contains(hitRay.transform.gameObject))
                {
                    // Likewise for pieces: if a ray stops hitting piece A and reaches a new piece
                    // B, A goes dark and B stays lit.
                    for (int i = 0; i < temp.Count; i++)
                    {
                        temp[i].transform.parent.gameObject.GetComponent<WaterFlow>().activated = false;
                        temp[i].transform.GetChild(0).gameObject.SetActive(false);
                    }
                    temp.Add(hitRay.transform.gameObject);
                }
            }
        }
    }

    public void ModelEnable()
    {
        next = true;
    }

    public void ModelDisable()
    {
        next = false;
        // Skips the last child; each earlier child must have a child of its own.
        for (int i = 0; i < transform.childCount - 1; i++)
        {
            transform.GetChild(i).transform.GetChild(0).gameObject.SetActive(false);
        }

        for(int i = 0; i < temp.Count; i++)
        {
            temp[i].transform.parent.gameObject.GetComponent<WaterFlow>().activated = false;
        }

        for (int i = 0; i < end.Count; i++)
        {
            end[i].transform.gameObject.GetComponent<Finish>().activated = false;
        }
    }

    private void Refresh()
    {
        ModelDisable();
        // Re-arms itself, so the reset recurs for the life of the object.
        Invoke("Refresh", 10);
    }
}
