/*
 * Combines dragging and water flow in one component, with the ray origins assigned in the
 * inspector. Dragging follows Move's pattern, except that the piece jumps straight to the pointer,
 * rechecks what lies above and below on each drag frame, and release also sends the shadow to the
 * origin. Flow follows WaterFlow's pattern, except that every assigned side casts without per-side
 * states, reached pieces are added to temp without clearing earlier ones, and end hits are
 * activated but not recorded.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaterFlowController : MonoBehaviour
{
    public bool movable = true;
    public bool dynamic = true;
    public bool obstacle;
    public bool grounded = true;
    public bool activated;
    public bool next;

    public List<GameObject> temp;
    /// <summary>
    /// Mask for the four flow rays; layermask is used for the up and down placement rays.
    /// </summary>
    public LayerMask layerToInclude;
    public LayerMask layermask;

    public Transform centre, forward, back, left, right;


    private RaycastHit hitUp, hitBottom, hitForward, hitForwardBottom, hitLeft, hitLeftBottom, hitRight, hitRightBottom, hitBack, hitBackBottom;
    private GameObject lastPos, shadow;
    private Vector3 touchPos, DesiredPos, offset;

    private void Start()
    {
        temp = new List<GameObject>();
        shadow = GameObject.FindGameObjectWithTag("shadow");
        // Pieces tagged source keep their colours even when fixed; others need two materials to
        // turn grey.
        if (!movable && !gameObject.CompareTag("source"))
        {
            GetComponent<MeshRenderer>().materials[0].color = Color.grey;
            GetComponent<MeshRenderer>().materials[1].color = Color.grey;
        }
        Invoke("Refresh", 10);
    }

    private void Update()
    {
        // One ModelEnable is scheduled per active frame, so next turns true about 0.3 seconds
        // after activation begins.
        if (activated)
        {
            Invoke("ModelEnable", 0.3f);
        }
        else if (!activated)
        {
            // While inactive, every piece ever reached is reset on each frame; nothing here
            // removes entries from temp, so this reset list only grows.
            ModelDisable();
        }

        // A side casts whenever its transform is assigned, with no shape-based gating.
        if (forward)
            ForwardBottom();
        if (back)
            BackBottom();
        if (left)
            LeftBottom();
        if (right)
            RightBottom();

        if (Input.GetKeyDown("b"))
        {
            Debug.Break();
        }

        if (Input.GetMouseButtonDown(0))
        {
            touchPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y * 3, 10);
            touchPos = Camera.main.ScreenToWorldPoint(touchPos);
            offset = transform.position - touchPos;
        }
    }

    private void OnMouseDrag()
    {
        if (movable)
        {
            // Checked on each drag frame, so a piece that gets something placed on top stops
            // following the pointer.
            Up();
            if (dynamic)
            {
                touchPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y * 3, 10);
                touchPos = Camera.main.ScreenToWorldPoint(touchPos);
                // Example: offset (0.2, _, -0.1) and pointer at (3, _, 1) give (3.2, 3, 0.9),
                // which the checks below clamp to (2.5, 3, 0.9).
                transform.position = new Vector3(touchPos.x, 3, touchPos.z) + new Vector3(offset.x, 0, offset.z);
                if (transform.position.x > 2.5f)
                    transform.position = new Vector3(2.5f, transform.position.y, transform.position.z);
                if (transform.position.x < -1.5f)
                    transform.position = new Vector3(-1.5f, transform.position.y, transform.position.z);
                if (transform.position.z > 2.5f)
                    transform.position = new Vector3(transform.position.x, transform.position.y, 2.5f);
                if (transform.position.z < -1.5f)
                    transform.position = new Vector3(transform.position.x, transform.position.y, -1.5f);
                // Clearing activated makes the next Update run ModelDisable, draining the pieces
                // this one fed.
                activated = false;
                grounded = false;
                // Sampled on every drag frame, so lastPos follows the last non-end tile passed
                // over.
                Bottom();
            }
        }
    }

    private void OnMouseUp()
    {
        // Snaps 0.5 above the tile; a piece released before any tile was found stays where it is.
        if(lastPos)
            transform.position = new Vector3(lastPos.transform.position.x, lastPos.transform.position.y + 0.5f, lastPos.transform.position.z);
        shadow.transform.position = new Vector3(0, 0, 0);
        grounded = true;
    }

    private void Up()
    {
        Debug.DrawRay(centre.position, (centre.up * 0.6f), Color.white);
        // Unlike Move, the ray starts at centre itself rather than 0.3 above it.
        if (Physics.Raycast(centre.position, centre.up, out hitUp, 0.6f, layermask))
        {
            dynamic = false;
        }
        else
        {
            dynamic = true;
        }
    }

    private void Bottom()
    {
        Debug.DrawRay(centre.position, -centre.up * 3, Color.black);
        if (Physics.Raycast(centre.position, -centre.up, out hitBottom, 3f, layermask) && !hitBottom.transform.gameObject.CompareTag("end"))
        {
            lastPos = hitBottom.transform.gameObject;
            shadow.transform.position = lastPos.transform.position + new Vector3(0, 0.26f, 0);
        }
    }

    private void ForwardBottom()
    {
        Debug.DrawRay(forward.position, forward.forward * 3f, Color.blue);
        
        // Casts only when the piece is active, next is set and the piece is not being dragged. A
        // non-end hit needs a WaterFlowController on its parent and a first child.
        if (Physics.Raycast(forward.position, forward.forward, out hitForwardBottom, 3f, layerToInclude) && next && activated && grounded)
        {
            if (hitForwardBottom.transform.gameObject.CompareTag("end"))
            {
                hitForwardBottom.transform.gameObject.GetComponent<Finish>().activated = true;
                // The early return keeps end hits out of the activation and temp code below; such
                // hits must carry a Finish.
                return;
            }
            hitForwardBottom.transform.parent.gameObject.GetComponent<WaterFlowController>().activated = true;
            hitForwardBottom.transform.GetChild(0).gameObject.SetActive(true);
            // One entry per hit object, however many frames the contact lasts.
            if (!temp.Contains(hitForwardBottom.transform.gameObject))
            {
                temp.Add(hitForwardBottom.transform.gameObject);
            }
        }
    }

    private void BackBottom()
    {
        Debug.DrawRay(back.position, back.forward * 3, Color.cyan);
        // Same rule as ForwardBottom, cast along the back origin's own forward axis.
        if (Physics.Raycast(back.position, back.forward, out hitBackBottom, 3f, layerToInclude) && next && activated && grounded)
        {
            if (hitBackBottom.transform.gameObject.CompareTag("end"))
            {
                hitBackBottom.transform.gameObject.GetComponent<Finish>().activated = true;
                return;
            }
            hitBackBottom.transform.parent.gameObject.GetComponent<WaterFlowController>().activated = true;
            hitBackBottom.transform.GetChild(0).gameObject.SetActive(true);
            if (!temp.Contains(hitBackBottom.transform.gameObject))
            {
                temp.Add(hitBackBottom.transform.gameObject);
            }
        }
    }

    private void LeftBottom()
    {
        Debug.DrawRay(left.position, left.forward * 3f, Color.magenta);
        if (Physics.Raycast(left.position, left.forward, out hitLeftBottom, 3f, layerToInclude) && next && activated && grounded)
        {
            if (hitLeftBottom.transform.gameObject.CompareTag("end"))
            {
                hitLeftBottom.transform.gameObject.GetComponent<Finish>().activated = true;
                return;
            }
            hitLeftBottom.transform.parent.gameObject.GetComponent<WaterFlowController>().activated = true;
            hitLeftBottom.transform.GetChild(0).gameObject.SetActive(true);
            if (!temp.Contains(hitLeftBottom.transform.gameObject))
            {
                temp.Add(hitLeftBottom.transform.gameObject);
            }
        }
    }

    private void RightBottom()
    {
        Debug.DrawRay(right.position, right.forward * 3f, Color.red);
        if (Physics.Raycast(right.position, right.forward, out hitRightBottom, 3f, layerToInclude) && next && activated && grounded)
        {
            if (hitRightBottom.transform.gameObject.CompareTag("end"))
            {
                hitRightBottom.transform.gameObject.GetComponent<Finish>().activated = true;
                return;
            }
            hitRightBottom.transform.parent.gameObject.GetComponent<WaterFlowController>().activated = true;
            hitRightBottom.transform.GetChild(0).gameObject.SetActive(true);
            if (!temp.Contains(hitRightBottom.transform.gameObject))
            {
                temp.Add(hitRightBottom.transform.gameObject);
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
        // Skips the last child; each earlier child needs a child of its own to hide.
        for (int i = 0; i < transform.childCount - 1; i++)
        {
            transform.GetChild(i).transform.GetChild(0).gameObject.SetActive(false);
        }

        for(int i = 0; i < temp.Count; i++)
        {
            temp[i].transform.parent.gameObject.GetComponent<WaterFlowController>().activated = false;
        }
    }

    private void Refresh()
    {
        ModelDisable();
        // Re-arms itself, so every 10 seconds all reached pieces reset and only those still fed
        // switch back on.
        Invoke("Refresh", 10);
    }
}
