/*
 * Decides which sides of a piece feed water onward and passes that choice to WaterFlow. ShapeRay
 * sets each side to 0 (closed) or 1 (open) from the object's name, both at Start and on every
 * frame the Move component reports the piece lifted. While grounded, a side whose marker has an
 * active first child is treated as the entry: open sides are raised to 2 and the entry side is set
 * to 0. RayInitializer then turns each state of 2 into a true go flag on WaterFlow.
 */
using UnityEngine;

public class GoActive : MonoBehaviour
{
    /// <summary>
    /// Matched against the object name by substring; each index selects a case in ShapeRay, so the
    /// array order and the switch must stay in step.
    /// </summary>
    private string[] shapes = { "block bridge", "block hole", "block straight", "block X", "stream L", "stream straight", "stream T", "stream X" };

    private Transform goF, goB, goL, goR;
    private WaterFlow waterFlow;
    private Move move;
    private string shapeName;

    public int ForwardState, BackState, LeftState, RightState;

    private void Start()
    {
        shapeName = this.name;
        waterFlow = this.GetComponent<WaterFlow>();
        move = this.GetComponent<Move>();
        goF = this.transform.Find("goF");
        goB = this.transform.Find("goB");
        goL = this.transform.Find("goL");
        goR = this.transform.Find("goR");
        ShapeRay();
    }

    private void Update()
    {
        if (move.grounded)
        {
            // Example, a "stream L" piece (F0 B1 L0 R1) with goB's child active: RayEnable lifts B
            // and R to 2, then BackState becomes 0, so only waterFlow.goR is set. A marker that
            // exists must have a child.
            if (goF && goF.GetChild(0).gameObject.activeSelf)
            {
                RayEnable(goF);
                ForwardState = 0;
            }
            if (goB && goB.GetChild(0).gameObject.activeSelf)
            {
                RayEnable(goB);
                BackState = 0;
            }
            if (goL && goL.GetChild(0).gameObject.activeSelf)
            {
                RayEnable(goL);
                LeftState = 0;
            }
            if (goR && goR.GetChild(0).gameObject.activeSelf)
            {
                RayEnable(goR);
                RightState = 0;
            }
        }
        else if (!move.grounded)
        {
            // Lifting restores the name-based 0/1 pattern, undoing any raising or entry clearing
            // until the piece lands.
            ShapeRay();
        }

        RayInitializer();
    }

    private void ShapeRay()
    {
        // The loop does not stop at a match; if several fragments occur in the name, the last one
        // sets the states.
        for (int i = 0; i < shapes.Length; i++)
        {
            if (shapeName.Contains(shapes[i]))
            {
                switch (i)
                {
                    case 0:
                        ForwardState = 1;
                        BackState = 1;
                        LeftState = 1;
                        RightState = 1;
                        break;
                    case 1:
                        ForwardState = 0;
                        BackState = 0;
                        LeftState = 1;
                        RightState = 0;
                        break;
                    case 2:
                        ForwardState = 0;
                        BackState = 0;
                        LeftState = 1;
                        RightState = 1;
                        break;
                    case 3:
                        ForwardState = 1;
                        BackState = 1;
                        LeftState = 1;
                        RightState = 1;
                        break;
                    case 4:
                        ForwardState = 0;
                        BackState = 1;
                        LeftState = 0;
                        RightState = 1;
                        break;
                    case 5:
                        ForwardState = 0;
                        BackState = 0;
                        LeftState = 1;
                        RightState = 1;
                        break;
                    case 6:
                        ForwardState = 0;
                        BackState = 1;
                        LeftState = 1;
                        RightState = 1;
                        break;
                    case 7:
                        ForwardState = 1;
                        BackState = 1;
                        LeftState = 1;
                        RightState = 1;
                        break;
                }
            }
        }
    }

    private void RayEnable(Transform Pos)
    {
        // Raises every open side whatever marker triggered the call; sides at 0 or 2 are left
        // alone, so repeating it each frame changes nothing.
        if (ForwardState == 1)
            ForwardState = 2;
        if (BackState == 1)
            BackState = 2;
        if (LeftState == 1)
            LeftState = 2;
        if (RightState == 1)
            RightState = 2;
    }

    private void RayDisable()
    {
        ForwardState = 0;
        BackState = 0;
        LeftState = 0;
        RightState = 0;
        RayInitializer();
    }

    private void RayInitializer()
    {
        if (ForwardState == 2)
            waterFlow.goF = true;
        else
            waterFlow.goF = false;

        if (BackState == 2)
            waterFlow.goB = true;
        else
            waterFlow.goB = false;

        if (LeftState == 2)
            waterFlow.goL = true;
        else
            waterFlow.goL = false;

        if (RightState == 2)
            waterFlow.goR = true;
        else
            waterFlow.goR = false;
    }
}
