// The host's part: builds the objects that a level's Unity scene and its prefabs would hold, with
// the game's real components, and gives the player's mouse input to the stand-in's loop.
using System.Collections.Generic;
using UnityEngine;

public static class Level
{
    public const int Water = 4, Floor = 8, Goal = 9;
    // As the inspector sets them: the floor and the finish for dragging, the markers and the finish for water.
    public static readonly LayerMask FloorMask = 1 << Floor | 1 << Goal, WaterMask = 1 << Water | 1 << Goal;

    // The open sides of each shape's prefab: Forward (+z), Back, Left (-x), Right.
    private static readonly Dictionary<string, string> sides = new Dictionary<string, string>
    {
        { "block bridge", "FBLR" }, { "block hole", "L" }, { "block straight", "LR" }, { "block X", "FBLR" },
        { "stream L", "BR" }, { "stream straight", "LR" }, { "stream T", "BLR" }, { "stream X", "FBLR" },
    };

    /// <summary>Clears the level and builds the camera above the board, the shadow and the tiles.</summary>
    public static void Board()
    {
        PlayerLoop.Clear();
        Object("Main Camera", "MainCamera", 0, new Vector3(0, 10, 0)).AddComponent<Camera>();
        Object("shadow", "shadow", 0, new Vector3(0, -1, 0));
        for (float x = -1.5f; x <= 2.5f; x++)
            for (float z = -1.5f; z <= 2.5f; z++)
                Box(Object("tile", "Untagged", Floor, new Vector3(x, 0, z)), new Vector3(1, 0.2f, 1));
    }

    /// <summary>
    /// A piece resting on the tile at (x, z): the first design (Move, WaterFlow, GoActive) or the
    /// second (WaterFlowController). A source piece of the second design has no markers.
    /// </summary>
    public static GameObject Piece(string shape, float x, float z, bool controller = false, bool source = false)
    {
        var piece = Object(shape, source ? "source" : "Untagged", Floor, new Vector3(x, 0.5f, z));
        Box(piece, new Vector3(0.9f, 0.2f, 0.9f));
        piece.AddComponent<MeshRenderer>().materials = new[] { new Material(), new Material() };
        if (!source)
            foreach (char side in sides[shape])
            {
                var marker = Object("go" + side, "Untagged", Water, Edge(side) * 0.4f, piece.transform);
                Box(marker, new Vector3(0.1f, 0.1f, 0.1f));
                WaterMesh(marker.transform);
            }
        var rayCaster = Object("rayCaster", "Untagged", 0, default, piece.transform).transform;
        foreach (char side in "FBLR")
            Object(Name(side), "Untagged", 0, Edge(side) * 0.5f, rayCaster).transform.forward = Edge(side);

        if (!controller)
        {
            piece.AddComponent<Move>().floor = FloorMask;
            piece.AddComponent<WaterFlow>().rayAccepter = WaterMask;
            piece.AddComponent<GoActive>();
            return piece;
        }
        var flow = piece.AddComponent<WaterFlowController>();
        flow.layermask = FloorMask;
        flow.layerToInclude = WaterMask;
        flow.movable = !source;
        flow.activated = source;
        flow.centre = rayCaster;
        Transform Side(char side) => sides[shape].Contains(side) ? rayCaster.Find(Name(side)) : null;
        flow.forward = Side('F');
        flow.back = Side('B');
        flow.left = Side('L');
        flow.right = Side('R');
        return piece;
    }

    /// <summary>The first design's source, above the marker at (x, z); its forward ray one unit ahead.</summary>
    public static GameObject Source(float x, float z)
    {
        var source = Object("water source", "Untagged", 0, new Vector3(x, 1.5f, z));
        var rayCaster = Object("rayCaster", "Untagged", 0, default, source.transform);
        Object("forward", "Untagged", 0, new Vector3(0, 0, 1), rayCaster.transform);
        source.AddComponent<WaterSource>().rayAccepter = WaterMask;
        return source;
    }

    public static GameObject Finish(float x, float z)
    {
        var finish = Object("finish", "end", Goal, new Vector3(x, 0.5f, z));
        Box(finish, new Vector3(0.8f, 0.4f, 0.8f));
        WaterMesh(finish.transform);
        finish.AddComponent<Finish>();
        return finish;
    }

    /// <summary>
    /// The start's level: a source feeds a straight piece at (1.5, 0.5); the gap at (0.5, 0.5) wants
    /// the stream L that waits at (-1.5, 1.5) to turn the water to the finish at (0.5, -0.5).
    /// </summary>
    public static (GameObject first, GameObject dragged, GameObject finish) Example(bool controller)
    {
        Board();
        if (controller)
            Piece("stream straight", 2.5f, 0.5f, true, true);
        else
            Source(1.9f, 0.5f);
        return (Piece("stream straight", 1.5f, 0.5f, controller), Piece("stream L", -1.5f, 1.5f, controller), Finish(0.5f, -0.5f));
    }

    /// <summary>
    /// Presses on the piece (grab further along z), moves the cursor so that the piece is carried to
    /// (x, z) and holds the button for the given frames.
    /// </summary>
    public static void Drag(GameObject piece, float x, float z, float grab = 0, int frames = 60)
    {
        var at = piece.transform.position;
        var camera = Camera.main.transform.position;
        Input.mousePosition = new Vector3(at.x - camera.x, at.z + grab - camera.z, 0);
        Input.mouseHeld = true;
        PlayerLoop.Frame();
        // Move and WaterFlowController triple the screen's y on the way to the world.
        Input.mousePosition += new Vector3(x - at.x, (z - at.z) / 3, 0);
        PlayerLoop.Frame(frames);
    }

    public static void Release()
    {
        Input.mouseHeld = false;
        PlayerLoop.Frame();
    }

    /// <summary>Whether any marker of the piece shows water: every child but the last, rayCaster.</summary>
    public static bool Wet(GameObject piece)
    {
        for (int i = 0; i < piece.transform.childCount - 1; i++)
            if (piece.transform.GetChild(i).GetChild(0).gameObject.activeSelf)
                return true;
        return false;
    }

    private static GameObject Object(string name, string tag, int layer, Vector3 position, Transform parent = null)
    {
        var o = new GameObject(name) { tag = tag, layer = layer };
        o.transform.parent = parent;
        o.transform.localPosition = position;
        return o;
    }

    private static void Box(GameObject o, Vector3 size) => o.AddComponent<BoxCollider>().size = size;

    // Hidden until water arrives; blank placeholder meshes stand for the art.
    private static void WaterMesh(Transform parent)
    {
        var water = Object("water", "Untagged", 0, default, parent);
        water.AddComponent<MeshFilter>();
        water.AddComponent<MeshAnimator>().meshCollectionLoop.AddRange(new[] { new Mesh(), new Mesh(), new Mesh() });
        water.SetActive(false);
    }

    private static Vector3 Edge(char side) =>
        side == 'F' ? new Vector3(0, 0, 1) : side == 'B' ? new Vector3(0, 0, -1) : side == 'L' ? new Vector3(-1, 0, 0) : new Vector3(1, 0, 0);

    private static string Name(char side) => side == 'F' ? "forward" : side == 'B' ? "back" : side == 'L' ? "left" : "right";
}
