/*
 * Runs each spell component against a small level of interactable objects built with the GameTest
 * helpers. Each test places tagged objects that have named states, configures one spell through
 * its public members or through Set, and advances simulated time with Play. It then asserts on
 * state names, interaction locks, progress bars and marker objects. Objects and spell settings are
 * prepared before activation or the first Play, because the spells' own setup runs at that point
 * and reads them.
 */
using System.Collections.Generic;
using System.Linq;
using game;
using Interactable;
using UnityEngine;
using Xunit;

public class ObjectSpellTests : GameTest
{
    /// <summary>
    /// Creates the object at (x, 0), using the tag as its name, and also sets the Unity tag, which
    /// the spells use to find their targets.
    /// </summary>
    private static InteractableObject Tagged(string tag, float x, params StateData[] states)
    {
        var io = MakeObject(tag, new Vector3(x, 0f), states);
        io.gameObject.tag = tag;
        return io;
    }

    /// <summary>
    /// Sets ManualTimeState on a state. The tests use such states as ones that time alone does not
    /// move on, such as an empty field that waits for a spell.
    /// </summary>
    private static StateData Manual(string name, float workTime)
    {
        var state = State(name, workTime);
        state.ManualTimeState = true;
        return state;
    }

    /// <summary>
    /// The child keeps the parent in its hierarchy, so GetComponentInChildren and the spells' own
    /// child lookups can reach it.
    /// </summary>
    private static GameObject Child(Component parent, string name, params System.Type[] components)
    {
        var child = new GameObject(name, components);
        child.transform.SetParent(parent.transform);
        return child;
    }

    /// <summary>
    /// Returns null when no state is current. That happens after NextState has run past the last
    /// state, and several tests check for it.
    /// </summary>
    private static string Name(InteractableObject io) => io.CurrentStateData?.StateName;

    /// <summary>
    /// The altar's single state duration is the cast time. DecreaseCooldownSpell and
    /// FreezeWaterSpell are attached to such altars, and their tests expect the effect to last that
    /// long.
    /// </summary>
    private static InteractableObject Altar(float castTime) => MakeObject("altar", Vector3.zero, State("cast_duration", castTime));

    [Fact]
    public void S1_SpellCycle_restores_its_targets_each_cycle_paused_or_at_once()
    {
        Level();
        var fields = new[] {Tagged("Field", 2f, Manual("empty", 1f), State("full", 1f)), Tagged("Field", 4f, State("full", 1f))};
        var listed = MakeObject("well", new Vector3(6f, 0f), Manual("dry", 1f), State("water", 1f));
        var go = new GameObject("cycle");
        // Unity runs no setup on components of an inactive object, so the bar, cycle length, tag
        // and listed targets all exist before SetActive(true) starts the cycle.
        go.SetActive(false);
        var bar = Child(go.transform, "bar", typeof(CProgressBar)).GetComponent<CProgressBar>();
        var cycle = go.AddComponent<SpellCycle>();
        cycle.CycleLength = 3f;
        cycle.TargetTag = "Field";
        cycle.TargetObjects.Add(listed);
        go.SetActive(true);

        // The cycle is paused at 1.5 of 3 seconds. During the next 5 seconds the bar must stay at
        // 1.5 / 3 = 0.5, and the manual "empty" field must not be restored.
        Play(1.5f);
        cycle.Pause();
        Play(5f);
        Assert.Equal(0.5f, bar.Percent, 1);
        Assert.Equal("empty", Name(fields[0]));
        cycle.Unpause();
        // The remaining 1.5 seconds complete the cycle, with some margin. The tagged fields and
        // the untagged well, which is listed through TargetObjects, are all restored.
        Play(2.6f);

        Assert.Equal("full", Name(fields[0]));
        Assert.Equal("full", Name(fields[1]));
        Assert.Equal("water", Name(listed));
        // The clock is now 1.1 seconds into the next cycle, and 1.1 more leaves it at 2.2 of 3.
        // The well's "water" must therefore come from InvokeRestore acting at once, not from a
        // cycle end.
        listed.StatesApi.ResetMe();
        cycle.InvokeRestore();
        Play(1.1f);
        Assert.Equal("water", Name(listed));
    }

    [Fact]
    public void S7_GrowEvilFlowersSpell_grows_the_flowers_at_the_end_of_each_cycle()
    {
        Level();
        var flowers = new[]
        {
            Tagged("EvilFlower", 2f, Manual("seed", 1f), State("flower", 1f)),
            Tagged("EvilFlower", 4f, Manual("seed", 1f), State("flower", 1f))
        };
        var go = new GameObject("spell");
        go.SetActive(false);
        var spell = go.AddComponent<GrowEvilFlowersSpell>();
        spell.ProgressBar = Child(go.transform, "bar", typeof(CProgressBar)).GetComponent<CProgressBar>();
        spell.CycleLength = 4f;
        var activated = 0;
        spell.OnActivated.AddListener(() => activated++);
        go.SetActive(true);

        // The spell is paused at 2 of 4 seconds, so the bar reads 0.5. After unpausing, 2.1
        // seconds finish the cycle: OnActivated fires once and the bar starts again near zero.
        Play(2f);
        spell.Pause(true);
        Play(5f);
        Assert.Equal(0.5f, spell.ProgressBar.Percent, 1);
        spell.Pause(false);
        Play(2.1f);
        Assert.Equal(1, activated);
        Assert.True(spell.ProgressBar.Percent < 0.1f);
        // The flowers are checked one second after the activation.
        Play(1f);

        Assert.All(flowers, f => Assert.Equal("flower", Name(f)));
    }

    [Fact]
    public void S8_RefillStorageSpell_refills_the_storages_and_marks_them_for_a_while()
    {
        Level();
        var storages = new[] {Tagged("Storage", 2f, State("full", 1f)), Tagged("Storage", 4f, State("full", 1f))};
        foreach (var storage in storages)
        {
            storage.gameObject.AddComponent<RepeatWorkerController>().RepeatCount = 2;
        }

        var marker = EngineLoop.NewPrefab("mark").AddComponent<ParticleSystem>();
        var spell = new GameObject("spell").AddComponent<RefillStorageSpell>();
        Set(spell, "tagToRefill", "Storage");
        Set(spell, "particlesToMark", marker);
        Play(0.1f);
        // Two NextState calls run the first storage past its only state. That leaves it with no
        // current state and with interaction disabled, which is what the refill has to undo.
        var storage0 = storages[0].StatesApi;
        storage0.NextState();
        storage0.NextState();
        Assert.Null(Name(storages[0]));
        Assert.True(storages[0].MouseEvents.IsInteractionDisabled);
        var news = 0;
        storage0.OnNewCurrentState.AddListener(_ => news++);

        // The cast puts the storage back in "full" and raises OnNewCurrentState exactly once. It
        // also enables interaction again, and the NextState that follows does not disable it this
        // time.
        spell.Cast();
        Assert.Equal(1, news);
        Assert.Equal("full", Name(storages[0]));
        Assert.False(storages[0].MouseEvents.IsInteractionDisabled);
        storage0.NextState();
        Assert.False(storages[0].MouseEvents.IsInteractionDisabled);
        // The second storage was never emptied, yet it still carries an active marker. The marker
        // is searched including inactive children, and it must be hidden again about 5 seconds
        // later.
        var mark = storages[1].GetComponentInChildren<ParticleSystem>(true).gameObject;
        Assert.True(mark.activeSelf);
        Play(5.1f);
        Assert.False(mark.activeSelf);
    }

    [Fact]
    public void S10_SilenceSpell_locks_and_marks_every_altar_until_disabled()
    {
        var level = Level();
        var altars = new[] {Altar(1f), Altar(1f)};
        var marks = new GameObject[2];
        for (var i = 0; i < 2; i++)
        {
            // Only these two altars get "altar" in _tag. The third altar, created below without
            // it, must remain unlocked.
            Set(altars[i], "_tag", "altar");
            marks[i] = new GameObject("blocked");
            marks[i].SetActive(false);
            // Each indicator's blocked mark starts inactive, so its activeSelf shows directly
            // whether the spell turned it on.
            Set(Child(altars[i], "indicator", typeof(AltarIndicator)).GetComponent<AltarIndicator>(), "_blockedMark", marks[i]);
        }

        var other = Altar(1f);
        var spell = level.gameObject.AddComponent<SilenceSpell>();

        spell.Enable();
        Assert.All(altars, a => Assert.True(a.MouseEvents.IsInteractionDisabled && a.MouseEvents.InteractionLock));
        Assert.All(marks, m => Assert.True(m.activeSelf));
        Assert.False(other.MouseEvents.InteractionLock);
        spell.Disable();

        Assert.All(altars, a => Assert.False(a.MouseEvents.IsInteractionDisabled || a.MouseEvents.InteractionLock));
        Assert.All(marks, m => Assert.False(m.activeSelf));
    }

    [Fact]
    public void S11_GrowSpell_grows_the_young_trees_only()
    {
        Level();
        // The sapling's 2 second manual state only advances once the spell runs. It is still a
        // sapling 1 second after the cast and a tree after 2.1 seconds. The grown tree must stay
        // as it is, with no transition started.
        var young = Tagged("Tree", 2f, Manual("sapling", 2f), State("tree", 1f));
        var grown = Tagged("Tree", 4f, State("tree", 1f), Manual("stump", 1f));
        Play(0.1f);

        new GameObject("spell").AddComponent<GrowSpell>().Cast();
        Play(1f);
        Assert.Equal("sapling", Name(young));
        Play(1.1f);

        Assert.Equal("tree", Name(young));
        Assert.Equal("tree", Name(grown));
        Assert.False(grown.CurrentStateData.Transition.InProgress);
    }

    [Fact]
    public void S12_RewriteStateSpell_rewrites_the_income_in_its_radius_until_uncast()
    {
        Level();
        // The fields stand at x 4, 6 and 12, and the spell at x 5 with radius 3. The distances of
        // 1, 1 and 7 put only the first two fields in range.
        var fields = new[] {4f, 6f, 12f}.Select(x => Tagged("Field", x, State("ripe", 1f, new ResourceList {{Wood, 2}}))).ToArray();
        var spell = new GameObject("spell") {transform = {position = new Vector3(5f, 0f)}}.AddComponent<RewriteStateSpell>();
        Set(spell, "tagToFind", "Field");
        Set(spell, "stateToRewrite", "ripe");
        Set(spell, "radius", 3f);
        Set(spell, "newState", State("ripe", 1f, new ResourceList {{Gold, 5}}));
        Set(spell, "particlesToMark", EngineLoop.NewPrefab("mark").AddComponent<ParticleSystem>());
        Play(0.1f);
        // Reads the amount of one resource in a field's "ripe" income, or 0 when that resource is
        // absent.
        int Income(int i, Sprite s) => fields[i].StatesApi.GetStateByName("ripe").Income.Resources.TryGetValue(s, out var n) ? n : 0;

        spell.Cast();
        Assert.Equal(5, Income(0, Gold));
        Assert.Equal(5, Income(1, Gold));
        Assert.Equal(2, Income(2, Wood));
        Assert.True(fields[0].GetComponentInChildren<ParticleSystem>().isPlaying);
        // Uncasting puts back the field's 2 Wood with no Gold and stops its marker particles.
        spell.Uncast();

        Assert.Equal(2, Income(1, Wood));
        Assert.Equal(0, Income(1, Gold));
        Assert.False(fields[1].GetComponentInChildren<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void S13_GrowGoldSpell_grows_gold_where_nothing_grows_yet()
    {
        Level();
        var idle = Tagged("GrowGold", 2f, State("empty", 1f), Manual("grow", 3f), State("gold", 1f));
        var growing = Tagged("GrowGold", 4f, State("empty", 1f), Manual("grow", 3f), State("gold", 1f));
        Play(0.1f);
        // One object is already 2 of 3 seconds into its manual "grow" state when the cast happens.
        // It reaches "gold" 1.1 seconds later. The idle object is only moved into "grow" and needs
        // its full 3 seconds.
        growing.StatesApi.ForwardToState("grow");
        growing.ActivateManualTimeState();
        Play(2f);

        new GameObject("spell").AddComponent<GrowGoldSpell>().Cast();
        Play(1.1f);
        Assert.Equal("gold", Name(growing));
        Assert.Equal("grow", Name(idle));
        Play(2f);

        Assert.Equal("gold", Name(idle));
    }

    [Fact]
    public void S15_BreakStonesSpell_breaks_every_stone_and_calls_its_order_off()
    {
        var level = Level();
        level.Resources.AddResource(Gold, 2);
        var stones = new[]
        {
            Tagged("Stone", 4f, State("stone", 5f, price: new ResourceList {{Gold, 2}}), State("rubble", 5f)),
            Tagged("Stone", 6f, State("stone", 5f))
        };
        var spell = new GameObject("spell").AddComponent<BreakStonesSpell>();
        spell.DustPrefab = EngineLoop.NewPrefab("dust");
        var finished = 0;
        stones[0].StatesApi.OnAllStatesFinished.AddListener(() => finished++);
        Play(0.1f);
        // Clicking orders the first stone and pays its 2 Gold price, so the count drops to 0.
        // Activating the spell must give that Gold back.
        Click(stones[0]);
        Assert.Equal(0, Count(Gold));

        spell.Activate();

        Assert.Equal(2, Count(Gold));
        Assert.Equal(1, finished);
        // Every stone ends with no current state and with interaction disabled. The first stone's
        // OnAllStatesFinished fires once, and dust appears at its position with z set to -1.
        Assert.All(stones, s => Assert.True(s.MouseEvents.IsInteractionDisabled && Name(s) == null));
        Assert.Equal(new Vector3(4f, 0f, -1f), GameObject.Find("dust(Clone)").transform.position);
        // A worker placed afterwards is expected to be home idle within 3 seconds, with no stone
        // order left to follow.
        Worker<Worker>(Vector3.zero);
        Play(3f);
        Assert.Equal(typeof(HomeIdleState), StateOf(Object.FindObjectOfType<Worker>().CharacterController));
    }

    [Fact]
    public void S16_FirerainSpell_drops_the_given_number_of_sleeping_flames()
    {
        var level = Level();
        var flames = new List<InteractableObject>();
        for (var i = 0; i < 3; i++)
        {
            var flame = MakeObject("flame", new Vector3(2f * i, 0f), State("burn", 1f), State("ash", 1f));
            flame.DangerWeight = 1;
            flame.gameObject.SetActive(false);
            flames.Add(flame);
        }

        var spell = new GameObject("spell").AddComponent<FirerainSpell>();
        spell.Flames = flames;
        spell.ActivatePerCycle = 2;
        Play(0.1f);
        // All weights are zeroed after the first frame, so a weight of 1 after the drop shows that
        // the landing sets it.
        flames.ForEach(f => f.DangerWeight = 0);
        var changes = 0;
        level.OnRoadDangerChange.AddListener(() => changes++);

        // With ActivatePerCycle = 2, two of the three hidden flames are shown above y = 10. Within
        // 0.6 seconds they land at y = 0 burning, and the road danger change fires twice. A second
        // cast shows the remaining one.
        spell.Activate();
        var fallen = flames.FindAll(f => f.gameObject.activeSelf);
        Assert.Equal(2, fallen.Count);
        Assert.True(fallen[0].transform.position.y > 10f);
        Play(0.6f);
        Assert.All(fallen, f => Assert.True(f.transform.position.y == 0f && f.DangerWeight == 1 && Name(f) == "burn"));
        Assert.Equal(2, changes);
        spell.Activate();

        Assert.All(flames, f => Assert.True(f.gameObject.activeSelf));
    }

    [Fact]
    public void S17_DecreaseCooldownSpell_shortens_the_field_cooldowns_for_the_cast()
    {
        Level();
        var fields = new[]
        {
            Tagged("Field", 2f, State("grow", 1f), State("cooldown", 20f), State("blocked", 1f)),
            Tagged("Field", 4f, State("grow", 1f), State("cooldown", 20f))
        };
        var leafs = new[] {Child(fields[0], "leafs"), Child(fields[1], "leafs")};
        var spell = Altar(5f).gameObject.AddComponent<DecreaseCooldownSpell>();
        Play(0.1f);
        // The first field is forwarded to "blocked" so the test can check that activation moves it
        // to "grow".
        fields[0].StatesApi.ForwardToState("blocked");

        // During the cast, every field's cooldown work time drops from 20 to 12 and the leaf
        // children show. About 5 seconds later, the altar's cast time, both revert.
        spell.Activate();
        Assert.Equal("grow", Name(fields[0]));
        Assert.All(fields, f => Assert.Equal(12f, f.StatesApi.GetStateByName("cooldown").WorkTime));
        Assert.All(leafs, l => Assert.True(l.activeSelf));
        Play(5.1f);

        Assert.All(fields, f => Assert.Equal(20f, f.StatesApi.GetStateByName("cooldown").WorkTime));
        Assert.All(leafs, l => Assert.False(l.activeSelf));
    }

    [Fact]
    public void S18_FreezeWaterSpell_freezes_the_lakes_for_the_cast_a_new_cast_starts_it_again()
    {
        Level();
        var lakes = new[]
        {
            Tagged("FrozenLake", 2f, Manual("ice", 1f), State("water", 1f)),
            Tagged("FrozenLake", 4f, Manual("ice", 1f), State("water", 1f))
        };
        var spell = Altar(4f).gameObject.AddComponent<FreezeWaterSpell>();
        Play(0.1f);

        // The second cast, made 3 seconds into the 4 second cast, restarts it. At 6 seconds from
        // the first cast the lakes are still ice, and they turn to water 4.1 seconds after the
        // second cast.
        spell.Activate();
        Play(3f);
        spell.Activate();
        Play(3f);
        Assert.All(lakes, l => Assert.Equal("ice", Name(l)));
        Play(1.1f);

        Assert.All(lakes, l => Assert.Equal("water", Name(l)));
    }
}
