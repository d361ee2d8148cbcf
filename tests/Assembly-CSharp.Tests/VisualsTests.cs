/*
 * Exercises visual and helper components one at a time: animal movement and animator behaviours,
 * depth and billboard facing, blinking and tinting, sprite-driven scaling and pivots, tweens and
 * curves, camera visibility, and small event and sprite helpers. Add creates a GameObject that has
 * a RectTransform, Child attaches a named child that can start inactive, and Cam makes the camera
 * tagged MainCamera for components that need one. Most tests step the engine loop once so
 * start-time setup runs, then assert on transforms, colours, animator parameters or sprites.
 */
using DG.Tweening;
using game;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

public class VisualsTests : GameTest
{
    /// <summary>
    /// The object gets a RectTransform from creation, so later casts to RectTransform and added UI
    /// components have one.
    /// </summary>
    static T Add<T>(string name = "go") where T : Component => new GameObject(name, typeof(RectTransform)).AddComponent<T>();

    static GameObject Child(Component parent, string name, bool active = true)
    {
        var go = new GameObject(name);
        // Passing false for worldPositionStays keeps the child's local transform at identity under
        // the parent.
        go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// The MainCamera tag makes this the camera that Camera.main returns.
    /// </summary>
    static Camera Cam() => new GameObject("cam") {tag = "MainCamera"}.AddComponent<Camera>();

    [Fact]
    public void V1_Animals_run_to_each_graph_point_pause_and_come_back()
    {
        var graph = Add<Graph>("cow");
        var animator = Child(graph, "model").AddComponent<Animator>();
        // There are two graph points: the origin and (2, 0).
        graph.Points.Add(new GraphPoint());
        graph.Points.Add(new GraphPoint {Point = new Vector3(2, 0)});
        var cow = graph.gameObject.AddComponent<Animals>();
        cow.MovePointsGraph = graph;
        cow.Speed = 2;
        cow.PauseTimer = 1;

        // Expected timeline: running near x 1 at 1.5 s, idle near x 2 at 2.5 s during the 1 s
        // pause, and back near x 0 by 4.5 s.
        Play(1.5f);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("run"));
        Assert.InRange(cow.transform.position.x, 0.8f, 1.2f);
        Play(1f);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("idle"));
        Assert.InRange(cow.transform.position.x, 1.8f, 2f);
        Play(2f);
        Assert.InRange(cow.transform.position.x, 0f, 0.2f);
    }

    [Fact]
    public void V2_AnimationDirectorZControl_sets_depth_by_height_and_turns_the_model_to_its_move()
    {
        var director = Add<AnimationDirectorZControl>();
        director.ModelTransform = Child(director, "model").transform;
        director.transform.position = new Vector3(0, 1);
        EngineLoop.Step();
        // At height 1 the depth equals 1 × PlaneAngle, compared to four decimal places.
        Assert.Equal(CommonIncludes.PlaneAngle, director.transform.position.z, 4);

        director.transform.position = new Vector3(2, 1);
        EngineLoop.Step();
        // Moving 2 to the right turns the model to yaw −90 with a 35.7 degree roll. The == on
        // Quaternion compares approximately.
        Assert.True(Quaternion.Euler(0, -90, 35.7f) == director.ModelTransform.rotation);
    }

    [Fact]
    public void V3_BaseBird_walks_as_a_BaseAnimal_from_border_to_border_of_the_screen()
    {
        var bird = new GameObject("bird", typeof(Animator)).AddComponent<BaseBird>();
        var animator = bird.GetComponent<Animator>();
        bird.speed = 10f;
        // A point counts as on the border when |x| is 10 or |y| is 5.6, within 0.001.
        bool OnBorder(Vector3 p) => Mathf.Abs(Mathf.Abs(p.x) - 10f) < 1e-3f || Mathf.Abs(Mathf.Abs(p.y) - 5.6f) < 1e-3f;

        EngineLoop.Step();
        var start = bird.transform.localPosition;
        Assert.True(OnBorder(start));
        Assert.Equal(10f, animator.GetFloat("speed"));
        // The loop takes 0.05 s steps, at most 200 of them (10 s), and stops once the animator
        // speed drops to 0. The test takes that as the end of the walk.
        for (var i = 0; i < 200 && animator.GetFloat("speed") > 0; i++) EngineLoop.Step(0.05f);

        Assert.True(OnBorder(bird.transform.localPosition));
        Assert.NotEqual(start, bird.transform.localPosition);
    }

    [Fact]
    public void V4_CBird3D_flies_a_spline_at_its_speed_between_points_off_the_screen()
    {
        Cam();
        var bird = Add<CBird3D>();
        // After 0.15 s the bird is on its path. Each later 0.05 s step must move it 0.45 to 0.55
        // units, about 10 units per second, always at z −20.
        Play(0.15f);
        for (var i = 0; i < 10; i++)
        {
            var from = bird.transform.position;
            EngineLoop.Step(0.05f);
            Assert.InRange(Vector3.Distance(from, bird.transform.position), 0.45f, 0.55f);
            Assert.Equal(-20f, bird.transform.position.z);
        }

        var loop = Add<Interpolation>();
        // This is a closed path of three segments, each lasting 1. One step in, the velocity's y/x
        // ratio is expected to be near −2.
        loop.StartInterpolating(new[] {Vector3.zero, new Vector3(2, 0), new Vector3(1, 2), Vector3.zero}, new[] {1f, 1f, 1f});
        EngineLoop.Step(0.05f);
        Assert.InRange(loop.CurentSpeed.y / loop.CurentSpeed.x, -2.1f, -1.9f);
    }

    [Fact]
    public void V5_animator_behaviours_pick_transitions_set_speed_offset_and_show_objects()
    {
        var animator = Add<Animator>("deer");
        var horns = Child(animator, "horns", false);
        // The qualified game.RandomNextAnimation and the unqualified RandomNextAnimation resolve
        // to different types, with differently named probability lists. The weights leave one
        // choice in each: index 1 of two and index 2 of three.
        var pick = ScriptableObject.CreateInstance<game.RandomNextAnimation>();
        pick.TransitionProbabilities.AddRange(new[] {0f, 1f});
        var pick2 = ScriptableObject.CreateInstance<RandomNextAnimation>();
        pick2.probabilities.AddRange(new[] {0f, 0f, 1f});
        var tools = ScriptableObject.CreateInstance<AnimationStateToolsHelper>();
        tools.ObjectName = "horns";
        animator.runtimeAnimatorController = new RuntimeAnimatorController()
            .AddState("idle", 1, Object.Instantiate(pick), ScriptableObject.CreateInstance<StartRandomSetting>(),
                ScriptableObject.CreateInstance<TransitionProbability>())
            .AddState("graze", 1, Object.Instantiate(pick2), tools);

        animator.Play("idle");
        // The test expects an index of 2 right after Play and 1 after one step. The speed written
        // by StartRandomSetting falls within 0.9–1.2.
        Assert.Equal(2, animator.GetInteger("transitionIndex"));
        Assert.InRange(animator.GetFloat("speed"), 0.9f, 1.2f);
        EngineLoop.Step();
        Assert.Equal(1, animator.GetInteger("transitionIndex"));
        animator.Play("graze");
        // Entering graze sets the index to 3, and the tools helper shows the child named by
        // ObjectName. Going back to idle hides it again.
        Assert.Equal(3, animator.GetInteger("transitionIndex"));
        Assert.True(horns.activeSelf);
        animator.Play("idle");
        Assert.False(horns.activeSelf);

        var offset = Add<AnimatorRandomOffset>();
        offset.MinOffset = 0.2f;
        offset.MaxOffset = 0.4f;
        EngineLoop.Step(0.05f);
        // The expected normalized time allows for the 0.2–0.4 offset plus the 0.05 s step.
        Assert.InRange(offset.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime, 0.25f, 0.45f);

        var unplayed = Add<Animator>("deer2");
        // No Play call is made here, so the default state's StartRandomSetting must run on the
        // first step.
        unplayed.runtimeAnimatorController = new RuntimeAnimatorController {DefaultState = "idle"}
            .AddState("idle", 1, ScriptableObject.CreateInstance<StartRandomSetting>());
        EngineLoop.Step();
        Assert.InRange(unplayed.GetFloat("speed"), 0.9f, 1.2f);
    }

    [Fact]
    public void V6_AlphaBlinker_fades_the_sprite_down_and_up_again_on_unscaled_time()
    {
        var sprite = new GameObject("blink").AddComponent<SpriteRenderer>();
        sprite.gameObject.AddComponent<AlphaBlinker>();
        // A time scale of 0 freezes scaled time, so any alpha change must come from unscaled time.
        Time.timeScale = 0f;

        // The expected alpha is 0.6 after 2 s, 0.2 after 4 s and 0.6 again after 6 s, to one
        // decimal.
        Play(2f);
        Assert.Equal(0.6f, sprite.color.a, 1);
        Play(2f);
        Assert.Equal(0.2f, sprite.color.a, 1);
        Play(2f);
        Assert.Equal(0.6f, sprite.color.a, 1);
    }

    [Fact]
    public void V7_BGWaterAnimator_gives_the_animator_its_speed()
    {
        var water = Add<Animator>().gameObject.AddComponent<BGWaterAnimator>();
        EngineLoop.Step();
        // The component is expected to write 0.6 to the animator's "Speed" float on its first
        // step.
        Assert.Equal(0.6f, water.GetComponent<Animator>().GetFloat("Speed"));
    }

    [Fact]
    public void V8_BillboardSprite_faces_the_way_the_camera_looks_keeping_upright()
    {
        // The camera is pitched 20° and yawed 90°. The sprite's forward should be the camera's
        // direction with the pitch dropped, which is +x.
        Cam().transform.rotation = Quaternion.Euler(20, 90, 0);
        var sprite = Add<BillboardSprite>();
        EngineLoop.Step();
        Assert.True(Vector3.right == sprite.transform.forward);
    }

    [Fact]
    public void V9_BG_shows_its_3d_background()
    {
        var bg = Add<Transform>();
        var bg3d = Child(bg, "bg_3d", false);
        bg.gameObject.AddComponent<BG>();
        EngineLoop.Step();
        // The bg_3d child starts inactive, and BG is expected to activate it on the first step.
        Assert.True(bg3d.activeSelf);
    }

    [Fact]
    public void V10_PropertyBlockHolder_tints_its_renderers_and_child_holders()
    {
        var root = Add<SpriteRenderer>();
        var mesh = Child(root, "mesh").AddComponent<MeshRenderer>();
        var inner = Child(root, "inner").AddComponent<SpriteRenderer>();
        var innerHolder = inner.gameObject.AddComponent<PropertyBlockHolder>();
        var holder = root.gameObject.AddComponent<PropertyBlockHolder>();
        var block = new MaterialPropertyBlock();
        Color Tint(Renderer r)
        {
            r.GetPropertyBlock(block);
            return block.GetColor(Shader.PropertyToID("_TintColor"));
        }

        // Before any tint is set, the child mesh already reads gray as its _TintColor.
        Assert.Equal(Color.gray, Tint(mesh));
        holder.TintColor = Color.red;
        // Setting TintColor on the root holder reaches its own renderer, the child mesh and the
        // inner sprite, and is also copied into the inner holder's TintColor.
        Assert.All(new Renderer[] {root, mesh, inner}, r => Assert.Equal(Color.red, Tint(r)));
        Assert.Equal(Color.red, innerHolder.TintColor);
    }

    [Fact]
    public void V11_OnMouseEventHolder_raises_an_event_per_mouse_message()
    {
        var holder = Add<OnMouseEventHolder>();
        var log = "";
        foreach (var e in new[] {"OnMouseDown", "OnMouseUp", "OnMouseEnter", "OnMouseExit"})
        {
            // Each listener is added just before its message is sent, and foreach gives each
            // lambda its own e. The log therefore proves that every message raised its own event,
            // in order.
            Get<UnityEvent>(holder, e + "Event").AddListener(() => log += e + ";");
            holder.gameObject.SendMessage(e);
        }

        Assert.Equal("OnMouseDown;OnMouseUp;OnMouseEnter;OnMouseExit;", log);
    }

    [Fact]
    public void V12_ScaleBySpriteName_scales_by_the_number_in_the_sprite_name_keeping_the_flip()
    {
        var image = Add<Image>();
        image.gameObject.AddComponent<ScaleBySpriteName>();
        image.transform.localScale = new Vector3(-1, 1, 1);
        // The 2.5 at the end of this name becomes the uniform scale, with the negative x sign
        // kept. The name without such a number, icon_potion_2, gives a scale of 1.
        image.sprite = new Sprite {name = "icon_potion_correctness:2.5"};
        EngineLoop.Step();
        Assert.True(new Vector3(-2.5f, 2.5f, 1) == image.transform.localScale);

        image.sprite = new Sprite {name = "icon_potion_2"};
        EngineLoop.Step();
        Assert.True(new Vector3(-1, 1, 1) == image.transform.localScale);
    }

    [Fact]
    public void V13_ImageMaterialAdapter_gives_the_image_its_own_material_with_the_skew()
    {
        var image = Add<Image>();
        var adapter = image.gameObject.AddComponent<ImageMaterialAdapter>();
        adapter.Skew = 0.3f;
        EngineLoop.Step();
        // The image must get a new material rather than the shared default. It keeps the default
        // shader and carries the skew value.
        Assert.NotSame(Graphic.defaultGraphicMaterial, image.material);
        Assert.Same(Graphic.defaultGraphicMaterial.shader, image.material.shader);
        Assert.Equal(0.3f, image.material.GetFloat("_Skew"));
    }

    [Fact]
    public void V14_TransformPivotToSpritePivot_puts_the_rect_pivot_on_the_sprite_pivot()
    {
        var image = Add<Image>();
        image.gameObject.AddComponent<TransformPivotToSpritePivot>();
        // The sprite is 200×100 with a normalized pivot of (0.25, 0.8), and the rect pivot must
        // end up equal to it.
        image.sprite = Sprite.Create(new Texture2D(200, 100), new Rect(0, 0, 200, 100), new Vector2(0.25f, 0.8f));
        EngineLoop.Step();
        Assert.True(new Vector2(0.25f, 0.8f) == ((RectTransform) image.transform).pivot);
    }

    [Fact]
    public void V15_ToggleSpriteSwap_shows_the_on_sprite_while_on()
    {
        var toggle = Add<ToggleSpriteSwap>();
        toggle.image = toggle.gameObject.AddComponent<Image>();
        toggle.image.sprite = Wood;
        toggle.StateOnSprite = Gold;
        EngineLoop.Step();

        // Turning the toggle on swaps in StateOnSprite, and turning it off restores the sprite the
        // image had at start.
        toggle.isOn = true;
        Assert.Same(Gold, toggle.image.sprite);
        toggle.isOn = false;
        Assert.Same(Wood, toggle.image.sprite);
    }

    [Fact]
    public void V16_PointsMoveTween_loops_the_rect_along_the_points_from_a_random_phase()
    {
        Cam();
        var canvas = Add<Canvas>();
        var rect = Child(canvas, "dot").AddComponent<RectTransform>();
        rect.gameObject.AddComponent<PointsList>().Points = new System.Collections.Generic.List<Vector3> {Vector3.zero, new Vector3(4, 0)};
        rect.gameObject.AddComponent<PointsMoveTween>();

        // The tween starts at a random phase, so the first x is only a reference. After 1 s x is 2
        // units away, and after 2 s it is back at the same x.
        EngineLoop.Step(0.05f);
        var x = rect.anchoredPosition.x;
        Play(1f);
        Assert.Equal(2f, Mathf.Abs(rect.anchoredPosition.x - x), 1);
        Play(1f);
        Assert.Equal(x, rect.anchoredPosition.x, 1);
    }

    [Fact]
    public void V17_MoveCurves_throw_along_a_parabola_and_slide_along_a_line()
    {
        var stone = Add<MoveCurves>();
        // This throws the stone to (4, 0) at speed 4. At 0.5 s, halfway, it is lifted to y 0.812
        // with z −0.584, and by 1.1 s it sits exactly on the target.
        stone.StartCoroutine(MoveCurves.Parabola(stone.transform, new Vector3(4, 0), 4));
        Play(0.5f);
        Assert.True(Vector3.Distance(new Vector3(2, 0.812f, -0.584f), stone.transform.position) < 0.01f);
        Play(0.6f);
        Assert.True(new Vector3(4, 0) == stone.transform.position);

        // Sliding back to the origin at speed 4 keeps y at 0, and after 0.5 s x is about 2 (4 −
        // 0.5 × 4).
        stone.StartCoroutine(MoveCurves.Line(stone.transform, Vector3.zero, 4));
        Play(0.5f);
        Assert.InRange(stone.transform.position.x, 1.7f, 2.1f);
        Assert.Equal(0f, stone.transform.position.y);
    }

    [Fact]
    public void V18_RendererExtensions_count_the_rect_corners_the_camera_sees()
    {
        var cam = Cam();
        var rect = (RectTransform) Add<Transform>().transform;
        rect.sizeDelta = new Vector2(2, 2);
        // A 2×2 rect at the origin is fully in view. At x 9 some corners leave the view but at
        // least one stays, and at x 20 no corner is seen.
        Assert.True(rect.IsFullyVisibleFrom(cam));

        rect.position = new Vector3(9, 0);
        Assert.False(rect.IsFullyVisibleFrom(cam));
        Assert.True(rect.IsVisibleFrom(cam));

        rect.position = new Vector3(20, 0);
        Assert.False(rect.IsVisibleFrom(cam));
    }

    [Fact]
    public void V19_MultipleManualEventTrigger_completes_when_the_count_runs_out()
    {
        var trigger = Add<MultipleManualEventTrigger>();
        // With countToDone at 2, the first decrement leaves 1, and the second reaches 0 and fires
        // onComplete once.
        Set(trigger, "countToDone", 2);
        var done = 0;
        Get<UnityEvent>(trigger, "onComplete").AddListener(() => done++);

        trigger.DecCounter();
        Assert.Equal(0, done);
        trigger.DecCounter();
        Assert.Equal(1, done);
    }

    [Fact]
    public void V20_SpriteChanger_shows_a_listed_sprite_by_index_or_a_given_one()
    {
        var renderer = Add<SpriteRenderer>();
        var changer = renderer.gameObject.AddComponent<SpriteChanger>();
        Get<System.Collections.Generic.List<Sprite>>(changer, "sprites").AddRange(new[] {Wood, Gold});
        EngineLoop.Step();

        changer.SetSprite(1);
        Assert.Same(Gold, renderer.sprite);
        // Index 5 is out of range for the two sprites and leaves the sprite unchanged. The
        // overload that takes a Sprite sets it directly.
        changer.SetSprite(5);
        Assert.Same(Gold, renderer.sprite);
        changer.SetSprite(Wood);
        Assert.Same(Wood, renderer.sprite);
    }
}
