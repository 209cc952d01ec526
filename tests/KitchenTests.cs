using UnityEngine;
using Xunit;

public class KitchenTests : SceneTest
{
    KitchenScene scene;

    public KitchenTests()
    {
        KitchenScene.Register(built => scene = built);
        Application.LoadLevel("Kitchen");
        Engine.Frame();
    }

    [Fact]
    public void SceneOpensWithThePieChoice()
    {
        Engine.Frame();
        Assert.True(scene.Manager.ChoosePiePopup.gameObject.activeSelf);
        Assert.True(scene.Manager.ChoosePiePopup.GetComponent<Animation>().IsPlaying("KitchenPopupAppear"));
        Assert.True(Heard("Letsbake"));
        Engine.Run(2.6f);
        Assert.False(Heard("ChooseCake"));
        Engine.Run(0.2f);
        Assert.True(Heard("ChooseCake"));
    }
}
