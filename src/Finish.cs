using UnityEngine;

/// <summary>
/// The goal, tagged "end". Water rays set activated when they reach it and clear it when they stop;
/// while it is set the first child, its water mesh, is shown, as on a piece's marker.
/// </summary>
public class Finish : MonoBehaviour
{
    public bool activated;

    private void Update()
    {
        transform.GetChild(0).gameObject.SetActive(activated);
    }
}
