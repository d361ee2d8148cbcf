using UnityEngine;
using Xunit;

public class VisualsTests : GameTest
{
    [Fact]
    public void V6_AlphaBlinker_fades_the_sprite_down_and_up_again_on_unscaled_time()
    {
        var sprite = new GameObject("blink").AddComponent<SpriteRenderer>();
        sprite.gameObject.AddComponent<AlphaBlinker>();
        Time.timeScale = 0f;

        Play(2f);
        Assert.Equal(0.6f, sprite.color.a, 1);
        Play(2f);
        Assert.Equal(0.2f, sprite.color.a, 1);
        Play(2f);
        Assert.Equal(0.6f, sprite.color.a, 1);
    }
}
