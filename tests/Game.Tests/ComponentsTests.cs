/*
 * Exercises single components, either on hand-made objects or in a loaded level: SpriteAnim frame
 * switching, Transition moving along points, dig effects that remove themselves, animation events
 * passed on to the player, and the background's texture scroll. Sprite builds a sprite with two
 * groups of frames, and Shown reads it back: the shown frame is the active child of the active
 * group.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ComponentsTests
{
    // An object whose children are the groups a (frames a1..a3) and b (frame b1).
    static SpriteAnim Sprite()
    {
        World.Load(0, World.Floor("P"));
        GameObject o = new GameObject("sprite");
        foreach ((string group, int frames) in new[] { ("a", 3), ("b", 1) })
        {
            Transform g = new GameObject(group).transform;
            g.parent = o.transform;
            for (int i = 1; i <= frames; i++) { new GameObject(group + i).transform.parent = g; }
        }
        SpriteAnim anim = o.AddComponent<SpriteAnim>();
        // One frame lets the new component start before play is called.
        Engine.Step();
        return anim;
    }

    /// <summary>
    /// One shown frame gives a single name, so the asserts compare against one frame name.
    /// </summary>
    static string Shown(SpriteAnim anim)
    {
        Transform t = anim.transform;
        return string.Join(" ", Enumerable.Range(0, t.childCount).Select(t.GetChild).Where(g => g.gameObject.activeInHierarchy)
            .SelectMany(g => Enumerable.Range(0, g.childCount).Select(g.GetChild)).Where(f => f.gameObject.activeInHierarchy).Select(f => f.name));
    }

    [Fact]
    public void SpriteAnimLoopsInModeZeroAndHoldsOrEndsInModeOne()
    {
        SpriteAnim anim = Sprite();
        anim.play("a", 1, 1, 3, 0.1f, 0);
        Assert.Equal("a1", Shown(anim));
        World.Run(0.1f);
        Assert.Equal("a2", Shown(anim));
        // After replaying, the loop is back on a1 0.2 s later, and loop_mode_paused then holds it
        // there.
        anim.play("a", 1, 1, 3, 0.1f, 0);
        World.Run(0.2f);
        Assert.Equal("a1", Shown(anim));
        anim.loop_mode_paused = true;
        World.Run(0.2f);
        Assert.Equal("a1", Shown(anim));
        anim.play("b", 1, 1, 1, 0.1f, 0);
        Assert.Equal("b1", Shown(anim));
        // With 1 as the last argument the run stops on a3 instead of wrapping; with destroy_at_end
        // set, the object is still there at 0.4 s of 0.2 s frames and gone by 0.6 s.
        anim.play("a", 2, 1, 3, 0.1f, 1);
        World.Run(0.5f);
        Assert.Equal("a3", Shown(anim));
        anim.destroy_at_end = true;
        anim.play("a", 1, 1, 3, 0.2f, 1);
        World.Run(0.4f);
        Assert.Equal("a3", Shown(anim));
        World.Run(0.2f);
        Assert.False(anim.gameObject);
    }

    [Fact]
    public void TransitionRunsEachSegmentAndCallsBackOnce()
    {
        World.Load(0, World.Floor("P"));
        Transition t = new GameObject("t").AddComponent<Transition>();
        string called = "";
        // From x 0 to 4: about 2 after 0.25 s and 4 by 0.75 s, when the callback gets "done" once.
        t.play(Vector3.zero, new Vector3(4, 0, 0), 2, arg => called += arg, "done");
        World.Run(0.25f);
        Assert.Equal(2, t.v_out.x, 1);
        World.Run(0.5f);
        Assert.Equal(4, t.v_out.x, 3);
        Assert.Equal("done", called);
        t.v_list.AddRange(new[] { Vector3.zero, new Vector3(0, 2, 0), new Vector3(2, 2, 0) });
        // Called with no arguments, play runs through the points in v_list; 0.75 s in it is at (1,
        // 2), past the first segment and halfway along the second, and stop holds it there.
        t.play();
        World.Run(0.75f);
        Assert.Equal(1, t.v_out.x, 1);
        Assert.Equal(2, t.v_out.y, 3);
        t.stop();
        World.Run(1);
        Assert.Equal(1, t.v_out.x, 1);
        // Reaching the last point ends playing and calls the earlier callback again, giving
        // "donedone"; init then places v_out and empties v_list.
        t.play();
        World.Run(1.1f);
        Assert.Equal(new Vector3(2, 2, 0), t.v_out);
        Assert.False(t.playing);
        t.init(Vector3.one);
        Assert.Equal(Vector3.one, t.v_out);
        Assert.Empty(t.v_list);
        Assert.Equal("donedone", called);
    }

    [Fact]
    public void DigAnimationsLeaveOnceTheirAnimatorEnds()
    {
        // Space digs at load, and the brick_dig effect is gone somewhere between 0.9 and 1.1 s.
        World.Load(1, World.Floor("          P"));
        Input.ReleaseKey(KeyCode.Space);
        World.Run(0.9f);
        Assert.NotNull(GameObject.Find("brick_dig(Clone)"));
        World.Run(0.2f);
        Assert.Null(GameObject.Find("brick_dig(Clone)"));
        GameObject sprite = new GameObject("sprite");
        // The end object is removed once the Animator's 2 s length has passed: still there at 1.9
        // s, gone at 2 s.
        sprite.AddComponent<Animator>().length = 2;
        AnimEndDestroy end = new GameObject("end").AddComponent<AnimEndDestroy>();
        end.spriteObj = sprite.transform;
        World.Run(1.9f);
        Assert.True(end.gameObject);
        World.Run(0.1f);
        Assert.False(end.gameObject);
    }

    [Fact]
    public void AnimEventsReachTheReceiver()
    {
        World.Load(1, World.Floor("          P"));
        Input.ReleaseKey(KeyCode.Space);
        World.Run(0.1f);
        Input.SetAxis("Horizontal", 1);
        string output = World.Output(() =>
        {
            // onAnimEvent prints each name it gets, known or not, and onEndDug ends the dig so the
            // player can walk right again.
            World.Send("block_player/mesh", "onAnimEvent", "onEndDug");
            World.Send("block_player/mesh", "onAnimEvent", "noSuchMethod");
        });
        World.Run(0.1f);
        Assert.True(World.At.x > -10);
        Assert.Equal("onEndDug\nnoSuchMethod\n", output);
    }

    [Fact]
    public void TheBackgroundScrollsByTheFractionOfTime()
    {
        World.Load(1, World.Floor("P"));
        World.Get<ScrollingUV>("background").speed = new Vector2(0.5f, 3);
        World.Run(3.5f);
        Vector2 offset = World.Get<Renderer>("background").material.GetTextureOffset("_MainTex");
        // Each offset is time × speed with whole turns dropped.
        Assert.Equal(Time.time * 0.5f % 1, offset.x, 4);
        Assert.Equal(Time.time * 3 % 1, offset.y, 4);
    }
}
