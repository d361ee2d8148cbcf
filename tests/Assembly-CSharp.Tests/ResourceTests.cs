/*
 * Checks resource-related components in a built level: timed income with a cap, one-off grants, a
 * postament that brings back a state, a trigger on affordability, a movable object that blocks the
 * road, and a portal that takes a road point. Each test builds its scene from new GameObjects and
 * the GameTest helpers, plays some seconds, then asserts on resource counts, event counts or state
 * names.
 */
using game;
using Interactable;
using UnityEngine;
using Xunit;

public class ResourceTests : GameTest
{
    [Fact]
    public void L8_ResourcesPerSecond_adds_its_income_each_period_until_exhausted()
    {
        Level();
        var go = new GameObject("mine");
        // The CProgressBar child is created before the income component is added, so it already
        // exists under the mine when the component starts.
        new GameObject("bar", typeof(CProgressBar)).transform.SetParent(go.transform);
        var income = go.AddComponent<ResourcesPerSecond>();
        income.Period = 1f;
        income.ResSprite = Wood;
        income.ResCount = 2;
        income.ActiveOnStart = true;
        income.IsLimited = true;
        income.ResLimit = 4;
        income.AwardCollectableType = AwardCollectableType.CATCH_X_SHEEP;
        var exhausted = 0;
        income.OnResExhausted.AddListener(() => exhausted++);

        // With a period of 1 and a count of 2, 1.1 s covers one period, which gives 2 wood. The
        // limit of 4 is reached at the second period, and the 5 s after it must add nothing more.
        Play(1.1f);
        Assert.Equal(2, Count(Wood));
        Play(5f);

        Assert.Equal(4, Count(Wood));
        // The exhausted event fires once even though more periods pass after the limit. The award
        // type set on the income is credited with the same 4 units.
        Assert.Equal(1, exhausted);
        Assert.Equal(4, GameController.Instance.GetAwardsController().GetProgress(AwardCollectableType.CATCH_X_SHEEP));
    }

    [Fact]
    public void L9_ResourceComponent_grants_its_resources()
    {
        Level();
        var grant = new GameObject("chest").AddComponent<ResourceComponent>();
        grant.Resources.AddResource(Gold, 3);

        // Each grant call adds the listed 3 gold, the second one with a message at the chest, so
        // the total is 6. The first call therefore leaves the list intact.
        grant.AddResources();
        grant.AddResourcesWithMessage(grant.transform);

        Assert.Equal(6, Count(Gold));
    }

    [Fact]
    public void L10_DarknessPostament_regenerates_its_state_its_timer_paused_while_worked()
    {
        Level();
        Worker<Worker>(Vector3.zero);
        var io = MakeObject("postament", new Vector3(4f, 0f), State("clean", 100f), State("dark", 1f));
        var child = new GameObject("darkness", typeof(CountDownTimer));
        child.transform.SetParent(io.transform);
        var postament = child.AddComponent<DarknessPostament>();
        Set(postament, "regenerationTime", 5f);
        Set(postament, "stateToRegenerate", "dark");
        var regenerated = 0;
        postament.OnRegenerate.AddListener(() => regenerated++);
        Play(1.5f);

        // Regeneration starts 1.5 s in and takes 5 s. The click 2 s later sets the worker on the
        // object, and for the 10 s of work it must stay clean, so the timer is expected to be
        // paused. After the cancel, 3.1 s covers the 3 s left (5 − 2), which switches the state to
        // dark and fires the event once.
        postament.StartRegeneration();
        Play(2f);
        Click(io);
        Play(10f);
        Assert.Equal("clean", io.CurrentStateData.StateName);
        io.CancelInteraction();
        Play(3.1f);

        Assert.Equal("dark", io.CurrentStateData.StateName);
        Assert.Equal(1, regenerated);
    }

    [Fact]
    public void L11_StateEnoughResourcesTrigger_fires_on_each_edge_of_affordability()
    {
        var level = Level();
        // The build state costs 3 gold.
        var io = MakeObject("house", new Vector3(4f, 0f), State("build", 1f, price: new ResourceList {{Gold, 3}}));
        var trigger = new GameObject("trigger").AddComponent<StateEnoughResourcesTrigger>();
        trigger.InteractableObject = io;
        trigger.TargetStateName = "build";
        var log = "";
        trigger.TriggerOn.AddListener(() => log += "on ");
        trigger.TriggerOff.AddListener(() => log += "off ");
        Play(0.1f);

        // Gold goes 2 (not affordable), 3 (affordable: on), 4 (still affordable: no repeat), then
        // 2 after paying (not affordable: off). Only the two edges are logged.
        level.AddResources(new ResourceList {{Gold, 2}});
        level.AddResources(new ResourceList {{Gold, 1}});
        level.AddResources(new ResourceList {{Gold, 1}});
        level.PayPrice(new ResourceList {{Gold, 2}});

        Assert.Equal("on off ", log);
    }

    [Fact]
    public void L12_InteractableObjectMoveHelper_moves_the_object_which_then_blocks_the_road()
    {
        var level = Level();
        var io = MakeObject("boulder", Vector3.zero, State("boulder", 1f));
        var helper = io.gameObject.AddComponent<InteractableObjectMoveHelper>();
        helper.MoveSpeed = 4f;
        // The target is at (4, 2), about 4.47 units away. At speed 4 that takes about 1.1 s, so at
        // 0.5 s the object is still moving and 1.5 s is enough to arrive.
        var target = new GameObject("target") {transform = {position = new Vector3(4f, 2f)}}.transform;
        var changes = 0;
        level.OnRoadDangerChange.AddListener(() => changes++);

        helper.MoveObjectToPoint(target);
        Play(0.5f);
        Assert.True(io.MouseEvents.IsInteractionDisabled);
        Play(1f);

        // The resting z is y times CommonIncludes.PlaneAngle, here 2 × PlaneAngle.
        Assert.Equal(new Vector3(4f, 2f, 2f * CommonIncludes.PlaneAngle), io.transform.position);
        Assert.Equal(1, io.DangerWeight);
        Assert.False(io.MouseEvents.IsInteractionDisabled);
        Assert.True(changes > 0);
    }

    [Fact]
    public void L13_PortalPoint_marks_its_road_point_which_is_then_no_free_point()
    {
        // The portal sits on road point 2, which is expected to be marked "portal_point". A random
        // free point from point 0 must then be point 1, since point 0 is the start and point 2 is
        // taken.
        Level(3);
        new GameObject("portal", typeof(PortalPoint)) {transform = {position = new Vector3(4f, 0f)}};
        Play(0.1f);
        var road = CWaypoints.Instance;

        Assert.Equal("portal_point", road.Points[2].Property);
        Assert.Equal(road.Points[1], road.GetRandomFreePoint(road.Points[0]));
    }
}
