using UnityEngine;
using Xunit;

// The stand-in's loop and level are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MoveTests
{
    [Fact]
    public void ADraggedPieceLandsOnTheFreeTileThatTheShadowMarked()
    {
        Level.Board();
        var piece = Level.Piece("stream L", -1.5f, 1.5f);
        PlayerLoop.Frame();
        // Presses at screen (-1.5, 1.5), which is the piece's x and z less the camera's. It then
        // moves the cursor by (2, -2/3), the -2 step along z divided by three.
        Level.Drag(piece, 0.5f, -0.5f);
        Assert.Equal(new Vector3(0.5f, 0.26f, -0.5f), GameObject.FindGameObjectWithTag("shadow").transform.position);
        Level.Release();
        Assert.Equal(new Vector3(0.5f, 0.5f, -0.5f), piece.transform.position);
    }

    [Fact]
    public void APieceWithAnotherOnTopOrNotMovableStays()
    {
        Level.Board();
        var under = Level.Piece("stream L", 0.5f, 0.5f);
        // This box spans z 0.4 to 1.3, so the pick ray at z 0.15 (0.5 - 0.35) misses it and hits
        // the lower piece. The lower piece staying is then Move's doing, not a missed pick.
        Level.Piece("stream X", 0.5f, 0.5f).transform.position = new Vector3(0.5f, 1, 0.85f);
        var immovable = Level.Piece("stream T", -1.5f, -0.5f);
        immovable.GetComponent<Move>().movable = false;
        PlayerLoop.Frame();
        // Grabbed at its near edge, which the piece on top leaves uncovered.
        Level.Drag(under, -1.5f, 2.5f, -0.35f);
        Level.Release();
        Level.Drag(immovable, 2.5f, 2.5f);
        Level.Release();
        Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), under.transform.position);
        Assert.Equal(new Vector3(-1.5f, 0.5f, -0.5f), immovable.transform.position);
        Assert.Equal(Color.grey, immovable.GetComponent<MeshRenderer>().materials[1].color);
    }

    [Fact]
    public void APieceDraggedPastTheEdgesStaysOnTheBoard()
    {
        Level.Board();
        var piece = Level.Piece("stream L", 0.5f, 0.5f);
        PlayerLoop.Frame();
        // The drag goes from (0.5, 0.5) to (6, -5), and the asserted stop is the corner tile (2.5,
        // -1.5), the board's largest x and smallest z.
        Level.Drag(piece, 6, -5);
        Assert.Equal((2.5f, -1.5f), (piece.transform.position.x, piece.transform.position.z));
        Level.Release();
        Level.Drag(piece, -5, 6);
        Assert.Equal((-1.5f, 2.5f), (piece.transform.position.x, piece.transform.position.z));
    }

    [Fact]
    public void TheFinishIsNeverTheDropTarget()
    {
        Level.Board();
        Level.Finish(0.5f, -0.5f);
        var piece = Level.Piece("stream L", -1.5f, 1.5f);
        PlayerLoop.Frame();
        Level.Drag(piece, 0.5f, -0.5f);
        Level.Release();
        // No tile was found, so it stays where it was released, above the finish.
        Assert.Equal(3f, piece.transform.position.y);
    }
}

public class GoActiveTests
{
    [Fact]
    public void WaterOpensTheIdleSidesAndClosesItsWayInUntilThePieceIsLifted()
    {
        Level.Board();
        var piece = Level.Piece("stream T", 0.5f, 0.5f);
        var sides = piece.GetComponent<GoActive>();
        PlayerLoop.Frame();
        Assert.Equal((0, 1, 1, 1), (sides.ForwardState, sides.BackState, sides.LeftState, sides.RightState));
        // At x 0.1 the source stands above the stream T's left marker (0.5 - 0.4), so water comes
        // in from the left. The asserted left state drops to 0 while back and right become 2.
        Level.Source(0.1f, 0.5f);
        PlayerLoop.Frame(2);
        Assert.Equal((0, 2, 0, 2), (sides.ForwardState, sides.BackState, sides.LeftState, sides.RightState));
        Level.Drag(piece, 0.5f, 2.5f);
        Assert.Equal((0, 1, 1, 1), (sides.ForwardState, sides.BackState, sides.LeftState, sides.RightState));
    }
}

public class WaterTests
{
    private static bool Shows(GameObject finish) => finish.transform.GetChild(0).gameObject.activeSelf;

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void WaterReachesTheFinishOnlyOnceThePlayerFillsTheGap(bool controller)
    {
        var (first, dragged, finish) = Level.Example(controller);
        PlayerLoop.Frame(120);
        Assert.True(Level.Wet(first));
        Assert.False(Shows(finish));
        Level.Drag(dragged, 0.5f, 0.5f);
        Level.Release();
        PlayerLoop.Frame(60);
        Assert.True(Level.Wet(dragged));
        Assert.True(Shows(finish));
    }

    [Fact]
    public void LiftingTheFirstPieceSwitchesTheWaterOffDownstream()
    {
        var (first, dragged, finish) = Level.Example(false);
        Level.Drag(dragged, 0.5f, 0.5f);
        Level.Release();
        PlayerLoop.Frame(60);
        Level.Drag(first, 1.5f, 2.5f);
        Assert.False(Level.Wet(dragged));
        Assert.False(Shows(finish));
    }

    [Fact]
    public void TheSourceCentreRayTakesPrecedenceOverItsForwardRay()
    {
        var (first, _, _) = Level.Example(false);
        // This piece's right marker, at (1.9, 0.5, 1.5), lies under the source's forward child,
        // just as first's right marker, at (1.9, 0.5, 0.5), lies under the source itself. The
        // assert expects ahead to stay dry until first is lifted.
        var ahead = Level.Piece("stream straight", 1.5f, 1.5f);
        PlayerLoop.Frame(2);
        Assert.True(Level.Wet(first));
        Assert.False(Level.Wet(ahead));
        Level.Drag(first, -1.5f, -1.5f);
        Assert.True(Level.Wet(ahead));
    }

    [Fact]
    public void TheSourceFeedsAControllerPieceBelowItOrAhead()
    {
        Level.Board();
        Level.Source(1.9f, 0.5f);
        // Its forward child stands at (-0.1, 1.5, 0.5), above the right marker of the piece at
        // (-0.5, 0.5). The source at (1.9, 0.5) is above the other piece's right marker.
        Level.Source(-0.1f, -0.5f);
        var below = Level.Piece("stream straight", 1.5f, 0.5f, true);
        var ahead = Level.Piece("stream straight", -0.5f, 0.5f, true);
        PlayerLoop.Frame(2);
        Assert.True(below.GetComponent<WaterFlowController>().activated);
        Assert.True(ahead.GetComponent<WaterFlowController>().activated);
        Assert.True(Level.Wet(below));
    }

    [Fact]
    public void ALiftedControllerPiecePassesNoWater()
    {
        var (first, _, _) = Level.Example(true);
        PlayerLoop.Frame(60);
        Assert.True(Level.Wet(first));
        Level.Drag(first, 1.5f, 2.5f);
        Assert.False(first.GetComponent<WaterFlowController>().activated);
        Assert.False(Level.Wet(first));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TheTenSecondRefreshClearsTheWaterThenItRunsAgain(bool controller)
    {
        var (first, _, _) = Level.Example(controller);
        PlayerLoop.Frame(60);
        Assert.True(Level.Wet(first));
        // Capped at 700 frames, about 11.7 s. The loop stops on the first dry frame, which the
        // assert places between 10 and 10.1 s, within six frames of ten seconds.
        for (int i = 0; i < 700 && Level.Wet(first); i++)
            PlayerLoop.Frame();
        Assert.InRange(Time.timeSinceLevelLoad, 10f, 10.1f);
        PlayerLoop.Frame(60);
        Assert.True(Level.Wet(first));
    }

    [Fact]
    public void AnImmovableControllerPieceIsGreyButTheSourceKeepsItsColours()
    {
        Level.Board();
        var source = Level.Piece("stream straight", 2.5f, 0.5f, true, true);
        var piece = Level.Piece("stream X", 0.5f, 0.5f, true);
        piece.GetComponent<WaterFlowController>().movable = false;
        PlayerLoop.Frame();
        Assert.Equal(Color.grey, piece.GetComponent<MeshRenderer>().materials[0].color);
        Assert.Equal(Color.white, source.GetComponent<MeshRenderer>().materials[0].color);
    }

    [Fact]
    public void TheWaterMeshPlaysOnceHoldsTheLastAndRestartsWhenShownAgain()
    {
        Level.Board();
        var finish = Level.Finish(0.5f, 0.5f).GetComponent<Finish>();
        var water = finish.transform.GetChild(0);
        var meshes = water.GetComponent<MeshAnimator>().meshCollectionLoop;
        var filter = water.GetComponent<MeshFilter>();
        finish.activated = true;
        // Two frames are needed. In the first, Finish.Update shows the water child, but its
        // MeshAnimator was added while hidden, so that frame's Start and Update loops pass over
        // it. It only starts on the second frame.
        PlayerLoop.Frame(2);
        Assert.Same(meshes[0], filter.sharedMesh);
        PlayerLoop.Frame();
        Assert.Same(meshes[1], filter.sharedMesh);
        PlayerLoop.Frame(5);
        Assert.Same(meshes[2], filter.sharedMesh);
        finish.activated = false;
        PlayerLoop.Frame();
        finish.activated = true;
        PlayerLoop.Frame();
        Assert.Same(meshes[0], filter.sharedMesh);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TheBKeyPausesTheGame(bool controller)
    {
        Level.Board();
        Level.Piece("stream X", 0.5f, 0.5f, controller);
        PlayerLoop.Frame();
        Input.PressKey("b");
        PlayerLoop.Frame();
        // Frame plays nothing while paused is set, as Debug.Break sets it, so the time read here
        // must not move over ten more frames.
        float paused = Time.timeSinceLevelLoad;
        PlayerLoop.Frame(10);
        Assert.Equal(paused, Time.timeSinceLevelLoad);
    }
}
