/*
 * Tests the toy-room bed task. Build gives GameToyRoom three named audio clips and gives BedCover
 * three cover objects. Tests tap through CoverPressed, then read the covers as a string of 1s for
 * shown and 0s for hidden, along with the room's progres and the clips played.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ToyRoomTests : SceneTest
{
    GameToyRoom room;
    BedCover bed;

    public ToyRoomTests()
    {
        Load("ToyRoom", Build);
        Engine.Frame();
    }

    void Build()
    {
        var root = new GameObject("ToyRoom");
        root.SetActive(false);
        room = Node("Room", root, typeof(AudioSource), typeof(GameToyRoom)).GetComponent<GameToyRoom>();
        room.clips = new[] { "Bedroom", "Arlight", "Done" }.Select(n => new AudioClip { name = n }).ToList();
        bed = Node("Bed", root, typeof(BedCover)).GetComponent<BedCover>();
        // At start only the first cover shows, giving "100".
        bed.cover = new[] { Node("C", root), Node("C", root), Node("C", root) }.ToList();
        root.SetActive(true);
    }

    string Shown()
    {
        return string.Concat(bed.cover.Select(c => c.activeSelf ? 1 : 0));
    }

    [Fact]
    public void TwoTapsMakeTheBedAndMoveOnToArlight()
    {
        bed.CoverPressed();
        Assert.Equal("010", Shown());
        bed.CoverPressed();
        Assert.Equal("001", Shown());
        // progres is an int, so the enum is cast to compare.
        Assert.Equal((int)GameToyRoom.EState.ARLIGHT, room.progres);
        Assert.Equal(new[] { "Done", "Done" }, AudioSource.Played);
    }

    [Fact]
    public void TapOutsideTheBedroomStageDoesNothing()
    {
        // Moving past the bedroom stage should make CoverPressed leave the covers and audio
        // unchanged.
        room.progres = (int)GameToyRoom.EState.ARLIGHT;
        bed.CoverPressed();
        Assert.Equal("100", Shown());
        Assert.Empty(AudioSource.Played);
    }
}
