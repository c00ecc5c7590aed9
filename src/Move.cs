/*
 * Lets the player lift a piece, drag it within a fixed square and drop it on a floor tile. Any
 * click makes each piece record its pointer offset and, via Up, allow dragging only when nothing
 * lies above it. Dragging raises the piece to height 3, turns its WaterFlow off and clears
 * grounded; Bottom picks the tile underneath, and release snaps the piece onto it.
 */
using UnityEngine;

public class Move : MonoBehaviour
{
    private Vector3 touchPos;
    private Vector3 offset;

    public bool movable = true;
    public bool dynamic;
    public bool grounded;
    public GameObject shadow;
    public GameObject lastPos;
    public LayerMask floor;
    private Transform centre;
    private RaycastHit hitUp;
    private RaycastHit hitBottom;
    private WaterFlow waterFlow;

    private void Start()
    {
        waterFlow = this.GetComponent<WaterFlow>();
        shadow = GameObject.FindGameObjectWithTag("shadow");
        if (!movable)
        {
            // Grey marks a fixed piece; the renderer needs at least two materials.
            GetComponent<MeshRenderer>().materials[0].color = Color.grey;
            GetComponent<MeshRenderer>().materials[1].color = Color.grey;
        }
        grounded = true;
        centre = this.transform.Find("rayCaster");
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Pointer y is scaled by 3, and the same conversion is used while dragging, keeping
            // the stored offset consistent.
            touchPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y * 3, 10);
            touchPos = Camera.main.ScreenToWorldPoint(touchPos);
            offset = transform.position - touchPos;
            Up();
        }
    }

    private void OnMouseDrag()
    {
        if (movable)
        {
            if (dynamic)
            {
                touchPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y * 3, 10);
                touchPos = Camera.main.ScreenToWorldPoint(touchPos);
                Vector3 desiredPos = new Vector3(touchPos.x, 3, touchPos.z) + new Vector3(offset.x, 0, offset.z);
                // Moves at most 10 units per second toward the pointer; the checks below clamp x
                // and z to the range -1.5 to 2.5.
                transform.position = Vector3.MoveTowards(transform.position, desiredPos, Time.deltaTime * 10);
                if (transform.position.x > 2.5f)
                    transform.position = new Vector3(2.5f, transform.position.y, transform.position.z);
                if (transform.position.x < -1.5f)
                    transform.position = new Vector3(-1.5f, transform.position.y, transform.position.z);
                if (transform.position.z > 2.5f)
                    transform.position = new Vector3(transform.position.x, transform.position.y, 2.5f);
                if (transform.position.z < -1.5f)
                    transform.position = new Vector3(transform.position.x, transform.position.y, -1.5f);

                if(waterFlow)
                    waterFlow.activated = false;
                grounded = false;
                // The tile is only sampled once the piece is within 0.5 of its target, so lastPos
                // lags while the piece catches up.
                if (Vector3.Distance(transform.position, desiredPos) <= 0.5f)
                    Bottom();
            }
        }
    }

    private void OnMouseUp()
    {
        // Rests 0.5 above the chosen tile; if no tile was ever chosen, the piece stays where it
        // was released.
        if(lastPos)
            transform.position = new Vector3(lastPos.transform.position.x, lastPos.transform.position.y + 0.5f, lastPos.transform.position.z);
        grounded = true;
    }

    private void Up()
    {
        Debug.DrawRay(centre.position, centre.up * 0.6f, Color.white);
        if (Physics.Raycast(new Vector3(centre.position.x, centre.position.y + 0.3f, centre.position.z), centre.up, out hitUp, 0.6f, floor))
            dynamic = false;
        else
            dynamic = true;
    }

    private void Bottom()
    {
        Debug.DrawRay(centre.position, -centre.up * 3, Color.black);
        // End-tagged hits are skipped, so a piece is never parked on one.
        if (Physics.Raycast(new Vector3(centre.position.x, centre.position.y - 0.3f, centre.position.z), -centre.up, out hitBottom, 3f, floor) && !hitBottom.transform.gameObject.CompareTag("end"))
        {
            lastPos = hitBottom.transform.gameObject;
            shadow.transform.position = lastPos.transform.position + new Vector3(0, 0.26f, 0);
        }
    }
}
