/*
 * Drives workers through afflictions, spells and special worker types in a small level and checks
 * their state machines, positions, effects and counts. Out places a worker away from home with the
 * children that afflictions switch on or read: the stoned position, the skinned model, and the
 * SCARED, SHIELD and INFECTED markers. Two builds the level and two such workers at x 8 and 6,
 * while Prefab, Timed, Spell and Zone make cure prefabs, spell altars and zone spells. Most tests
 * let 1.5 s pass, apply an affliction, then assert with S on the state type and with Held on the
 * cure object under the worker.
 */
using System.Linq;
using game;
using Interactable;
using UnityEngine;
using Xunit;

public class WorkerAfflictionTests : GameTest
{
    /// <summary>
    /// These are read fresh on each use, so they refer to whatever controllers the current test
    /// created.
    /// </summary>
    private static CLevelController L => CLevelController.Instance;
    private static CUnitController UC => CUnitController.Instance;

    // A worker away from home (it strolls back slowly, so it can be hit), with the children afflictions use.
    private static Worker Out(float x)
    {
        var w = Worker<Worker>(new Vector3(x, 0f));
        // stoned_pos sits one unit above the worker.
        Child(w, "stoned_pos").transform.position = new Vector3(x, 1f);
        Child(Child(w, "image"), "worker").AddComponent<SkinnedMeshRenderer>();
        // The marker children start inactive, so the tests can see when an affliction switches one
        // on.
        foreach (var fx in new[] {"SCARED", "SHIELD", "INFECTED"}) Child(w, fx).SetActive(false);
        return w;
    }

    private static (Worker, Worker) Two()
    {
        Level();
        // a is the worker at 8 and b the one at 6. The tests rely on this order when comparing
        // them.
        return (Out(8f), Out(6f));
    }

    private static GameObject Child(Object parent, string name)
    {
        var go = new GameObject(name);
        // A GameObject or a Component is accepted as parent. Any other Object fails the cast to
        // Component.
        go.transform.SetParent((parent as GameObject ?? ((Component) parent).gameObject).transform, false);
        return go;
    }

    private static System.Type S(Worker w) => StateOf(w.CharacterController);
    /// <summary>
    /// A missing child gives null from Find, so reading .gameObject then throws.
    /// </summary>
    private static bool On(Component w, string child) => w.transform.Find(child).gameObject.activeSelf;
    private static InteractableObject Held(Component w) => w.GetComponentInChildren<InteractableObject>();

    /// <summary>
    /// This reads the alpha of the model's material colour. In these tests 0.25 marks an invisible
    /// worker and 1 a visible one.
    /// </summary>
    private static float Alpha(Component w) =>
        w.transform.Find("image/worker").GetComponent<SkinnedMeshRenderer>().material.GetColor("_Color").a;

    // A level prefab with one state: a timed one cures by itself in 2 s, else a worker works it for 1 s.
    private static InteractableObject Prefab(bool timed = false)
    {
        var io = EngineLoop.NewPrefab("fx").AddComponent<InteractableObject>();
        io.GetComponent<StateController>().GetStates.Add(Timed(timed));
        return io;
    }

    private static StateData Timed(bool timed = true)
    {
        var state = State("fx", timed ? 2f : 1f);
        state.TimeState = timed;
        return state;
    }

    /// <summary>
    /// In the spell tests, the duration passed here is how long the spell's effects are expected to
    /// last.
    /// </summary>
    private static T Spell<T>(float duration) where T : Component =>
        MakeObject("altar", new Vector3(0f, 5f), State("cast_duration", duration)).gameObject.AddComponent<T>();

    // A zone spell on an enemy object (its hover shows the radar), set up while inactive as a scene holds it.
    private static T Zone<T>(float x) where T : Component
    {
        var go = MakeObject("enemy", new Vector3(x, 0f), State("enemy", 1f)).gameObject;
        // The spell's activation callbacks wait until the test sets the object active, which
        // happens after the private fields below are filled.
        go.SetActive(false);
        var spell = go.AddComponent<T>();
        Set(spell, "_radarImage", Radar(go));
        Set(spell, "_progressBar", go.AddComponent<CProgressBar>());
        return spell;
    }

    private static SpriteRenderer Radar(GameObject go)
    {
        var radar = Child(go, "radar").AddComponent<SpriteRenderer>();
        radar.sprite = Wood;
        return radar;
    }

    [Fact]
    public void W5_scared_workers_run_home_for_a_second()
    {
        var (a, b) = Two();
        Play(1.5f);

        // ScareMe returns true when the scare takes. After 1.1 s of running, a is idle near x 4
        // and b near x 2, and the SCARED marker is off.
        Assert.True(a.ScareMe());
        Assert.True(b.ScareMe());
        Assert.True(On(a, "SCARED"));
        Play(1.1f);

        Assert.Equal(typeof(IdleState), S(a));
        Assert.InRange(a.transform.position.x, 3.5f, 4.5f);
        Assert.InRange(b.transform.position.x, 1.5f, 2.5f);
        Assert.False(On(a, "SCARED"));
    }

    [Fact]
    public void W6_stunned_workers_wait_for_the_cure_or_30_s_the_bag_counts_once()
    {
        var (a, b) = Two();
        // The level's default stun prefab is the untimed one, while a is given a timed 2 s prefab
        // directly.
        L.StunInteractablePrefab = Prefab();
        var tree = MakeObject("tree", new Vector3(8f, 0.5f), State("tree", 1f, new ResourceList {{Wood, 5}}));
        Play(1.5f);
        Click(tree);
        Play(1.5f);
        // a is at the tree and carrying its bag when it is stunned.
        Assert.Equal(typeof(MoveWithBagState), S(a));

        a.StunMe(Prefab(true));
        b.StunMe();
        Assert.NotNull(Held(b));
        // By 2.5 s the timed cure has freed a, while b's untimed cure needs work. The 28 s more
        // (30.5 s from the stun) release b by timeout, and the bag a carried counts once: 5 wood.
        Play(2.5f);
        Assert.Equal(typeof(IdleState), S(a));
        Assert.Equal(typeof(StunnedState), S(b));
        Play(28f);

        Assert.Equal(typeof(IdleState), S(b));
        Assert.Null(Held(b));
        Assert.Equal(5, Count(Wood));
    }

    [Fact]
    public void W7_an_infected_worker_is_cured_by_another_one()
    {
        Level().VampireInfectionPrefab = Prefab();
        var a = Out(8f);
        Worker<Worker>(Vector3.zero);
        Play(1.5f);

        a.InfectMe();
        Play(0.1f);
        // The cure object is expected at the stoned_pos child.
        Assert.True(a.transform.Find("stoned_pos").position == Held(a).transform.position);
        Assert.True(On(a, "INFECTED"));
        // Clicking the cure sends the worker at the origin to work it, and 4 s is expected to be
        // enough to cure a.
        Click(Held(a));
        Play(4f);

        Assert.Equal(typeof(IdleState), S(a));
        Assert.False(On(a, "INFECTED"));
        Assert.Null(Held(a));
    }

    [Fact]
    public void W8_stoned_workers_stand_still_until_cured_or_30_s()
    {
        var (a, b) = Two();
        L.StonedInteractablePrefab = Prefab(true);
        L.SandInteractablePrefab = Prefab();
        Play(1.5f);

        // STONED uses the timed 2 s prefab and SAND the untimed one. While stoned, a's animator is
        // off and is back on by 2.5 s, while sand keeps b on the spot until the 30 s release.
        a.StateMachine.SetState(new WorkerStonedState(a, WorkerStonedState.StonedPrefabType.STONED));
        b.StateMachine.SetState(new WorkerStonedState(b, WorkerStonedState.StonedPrefabType.SAND));
        var at = b.transform.position;
        Play(1f);
        Assert.False(a.CharacterController.Animator.enabled);
        Assert.NotNull(Held(b));
        Play(1.5f);
        Assert.True(a.CharacterController.Animator.enabled);
        Assert.Equal(at, b.transform.position);
        Play(28f);

        Assert.Equal(typeof(IdleState), S(b));
        Assert.Null(Held(b));
    }

    [Fact]
    public void W9_the_trap_holds_the_first_worker_until_its_states_finish()
    {
        var (a, b) = Two();
        // The net has a timed 2 s state and starts inactive. b, walking home from 6, passes x 4
        // before a and is the one caught.
        var net = MakeObject("net", new Vector3(4f, 0f), Timed());
        net.gameObject.SetActive(false);
        var trap = new GameObject("trap") {transform = {position = new Vector3(4f, 0f)}}.AddComponent<Trap>();
        Set(trap, "TrapInteractable", net);
        var fired = 0;
        trap.OnTrapActivated.AddListener(() => fired++);
        Play(5f);

        Assert.Equal(typeof(WorkerTrappedState), S(b));
        Assert.Equal(new Vector3(4f, 0f), b.transform.position);
        // A trapped worker is no longer in the unit controller's worker list.
        Assert.DoesNotContain(b, UC.GetWorkers());
        Play(5f);

        // Once the net's states finish, the event has fired once, b is idle again, and a has
        // walked past the trap.
        Assert.Equal(1, fired);
        Assert.Equal(typeof(IdleState), S(b));
        Assert.True(a.transform.position.x < 4f);
    }

    [Fact]
    public void W10_cursed_workers_turn_into_the_curse_at_moon_until_day_or_cure()
    {
        Boot();
        Road(5);
        var go = new GameObject("level");
        go.SetActive(false);
        // The level object is built while inactive, so its config can take a MOON weather cycle
        // before the controllers start on activation.
        go.AddComponent<CLevelController>().GetLevelConfig().WeatherCycles
            .Add(new WeatherData {Type = WeatherTypes.MOON, ActivationEvents = new WeatherActivationEvents()});
        go.AddComponent<WeatherController>();
        go.AddComponent<CUnitController>();
        go.SetActive(true);
        L.WerewolfCursePrefab = Prefab();
        var cursed = new[] {Out(8f), Out(6f)};
        Worker<Worker>(Vector3.zero);
        // Both cursed workers get a 99 s werewolf effect, and within 1.2 s the moon is expected to
        // turn them into werewolves.
        foreach (var w in cursed) w.CharacterController.ApplyEffect(new WerewolfEffect(w.CharacterController, 99f));
        Play(1.2f);

        var (a, b) = (cursed[0].CharacterController, cursed[1]);
        Assert.Equal(typeof(WorkerWerewolfState), S(b));
        Assert.False(a.IsVisible);
        // The home worker cures a, which then loses the effect and shows again. The uncured b
        // stays a werewolf until day weather returns it to idle with its animator on.
        Click(Held(a));
        Play(5f);
        Assert.False(a.HasActiveEffect(typeof(WerewolfEffect)));
        Assert.True(a.IsVisible);
        Assert.Equal(typeof(WorkerWerewolfState), S(b));
        L.WeatherController.SetDayWeather();

        Assert.Equal(typeof(IdleState), S(b));
        Assert.True(b.CharacterController.Animator.enabled);
    }

    [Fact]
    public void W11_goblins_hide_workers_in_their_base_which_frees_them_to_fly_home()
    {
        var (a, b) = Two();
        var cave = new GameObject("cave", typeof(GoblinBase)) {transform = {position = new Vector3(6f, 3f)}}.GetComponent<GoblinBase>();
        Play(1.5f);

        // Both workers are captured by the cave at (6, 3). After 1.2 s the cave lists them in
        // capture order, b is hidden, and the unit controller lists no workers.
        a.StateMachine.SetState(new CapturedByGoblinState(a, cave));
        b.StateMachine.SetState(new CapturedByGoblinState(b, cave));
        Play(1.2f);
        Assert.Equal(new IWorker[] {a, b}, cave.CapturedWorkers);
        Assert.False(b.CharacterController.IsVisible);
        Assert.Empty(UC.GetWorkers());
        // After release, the workers end in HomeIdleState at the origin and are listed again, two
        // in all.
        cave.ReleaseWorkers();
        Play(1.5f);

        Assert.Equal(typeof(HomeIdleState), S(b));
        Assert.Equal(Vector3.zero, a.transform.position);
        Assert.Equal(2, UC.GetWorkers().Count);
    }

    [Fact]
    public void W12_the_alarm_bell_calls_scareable_workers_to_it()
    {
        var (a, b) = Two();
        var home = Worker<Worker>(Vector3.zero);
        var bell = new GameObject("bell") {transform = {position = new Vector3(4f, 1f)}}.AddComponent<AlarmBellSpell>();
        Play(1.5f);

        // Only workers away from home answer the bell, so the home worker stays in HomeIdleState.
        // After 1.1 s a and b are near x 4, the bell's x.
        bell.Cast();
        Assert.Equal(typeof(AlarmBellState), S(a));
        Assert.Equal(typeof(HomeIdleState), S(home));
        Play(1.1f);

        Assert.Equal(typeof(IdleState), S(a));
        Assert.InRange(a.transform.position.x, 3.9f, 4.1f);
        Assert.InRange(b.transform.position.x, 3.9f, 4.6f);
    }

    [Fact]
    public void W13_status_effects_last_their_time()
    {
        var (w, b) = Two();
        var a = w.CharacterController;
        // The buff is 30 percent and the slow effect is read back as a 50 percent debuff, with
        // every effect lasting 2 s. At 1 s all are active; at 2.1 s all are over, so buff plus
        // debuff is 0, SHIELD is off and alpha is back to 1.
        var fast = new FastEffect(a, 2f, 30f);
        a.ApplyEffect(fast);
        a.ApplyEffect(new SlowEffect(a, 2f));
        b.CharacterController.ApplyEffect(new ShieldEffect(b.CharacterController, 2f));
        b.CharacterController.ApplyEffect(new InvisibilityEffect(b.CharacterController, 2f));
        Play(1f);
        Assert.Equal(30f, a.SpeedPercentBuff);
        Assert.Equal(50f, a.SpeedPercentDebuff);
        Assert.True(On(b, "SHIELD"));
        Assert.Equal(0.25f, Alpha(b));
        Play(1.1f);

        Assert.True(fast.IsOver);
        Assert.Equal(0f, a.SpeedPercentBuff + a.SpeedPercentDebuff);
        Assert.False(b.CharacterController.HasActiveEffect(typeof(ShieldEffect)));
        Assert.False(On(b, "SHIELD"));
        Assert.Equal(1f, Alpha(b));
    }

    [Fact]
    public void An_effect_applied_again_extends_its_time_instead_of_stacking()
    {
        Level();
        var c = Out(8f).CharacterController;
        // Reapplying at 1 s restarts the 2 s rather than adding another 30 percent. The effect is
        // still active at 2.5 s and over by 3.1 s.
        c.ApplyEffect(new FastEffect(c, 2f, 30f));
        Play(1f);
        c.ApplyEffect(new FastEffect(c, 2f, 30f));
        Assert.Equal(30f, c.SpeedPercentBuff);
        Play(1.5f);
        Assert.True(c.HasActiveEffect(typeof(FastEffect)));
        Play(0.6f);
        Assert.Equal(0f, c.SpeedPercentBuff);
    }

    [Fact]
    public void W14_gremlins_grow_big_for_30_s_then_dwindle()
    {
        var (a, b) = Two();
        var changes = 0;
        foreach (var g in new[] {a, b})
        {
            g.WorkerType = E_PEOPLE_TYPE.E_GREMLIN;
            // Each gremlin gets an inactive CProgressBar child before the enlarge transition.
            Child(g, "bar").AddComponent<CProgressBar>().gameObject.SetActive(false);
        }

        Play(1.5f);
        // The listener is added after the setup play, so only growing and shrinking are counted:
        // one change per gremlin growing (2), then one per gremlin shrinking (4 in all).
        UC.OnWorkersCountChange.AddListener(() => changes++);
        a.StateMachine.SetState(new EnlargeTransitionState(a));
        b.StateMachine.SetState(new EnlargeTransitionState(b));
        Play(1.1f);
        // Big gremlins are scaled to 1.5 and typed E_GREMLIN_BIG. After 31 s more, past the 30 s,
        // both are back to scale 1 and E_GREMLIN.
        Assert.Equal(Vector3.one * 1.5f, b.transform.localScale);
        Assert.Equal(E_PEOPLE_TYPE.E_GREMLIN_BIG, b.WorkerType);
        Assert.Equal(2, changes);
        Play(31f);

        Assert.Equal(Vector3.one, a.transform.localScale);
        Assert.Equal(E_PEOPLE_TYPE.E_GREMLIN, b.WorkerType);
        Assert.Equal(4, changes);
    }

    [Fact]
    public void W15_workers_carry_caught_pigs_home_where_the_pen_state_runs()
    {
        Level();
        Worker<Worker>(Vector3.zero);
        var worker = Worker<Worker>(Vector3.zero);
        var pigs = new[] {6f, 8f}.Select(x =>
        {
            // The pen state uses manual time. The test expects its transition to be in progress
            // once the pig has been carried to the origin.
            var pen = State("pen", 9f);
            pen.ManualTimeState = true;
            var io = MakeObject("pig", new Vector3(x, 0.5f), State("pig", 1f), pen);
            io.gameObject.AddComponent<Graph>();
            return io.gameObject.AddComponent<Pig>();
        }).ToArray();
        Play(1.5f);

        // Both pigs are clicked. Within 8 s the pig from x 8 is at the origin and the second
        // worker is back home.
        foreach (var pig in pigs) Click(pig);
        Play(8f);

        Assert.Equal(typeof(HomeIdleState), S(worker));
        Assert.Equal(Vector3.zero, pigs[1].transform.position);
        Assert.True(pigs[1].InteractableObject.CurrentStateData.Transition.InProgress);
    }

    [Fact]
    public void W18_a_raven_and_a_book_fly_to_work_and_home_with_the_bag()
    {
        Level();
        var raven = Worker<RavenWorker>(new Vector3(2f, 0f), E_PEOPLE_TYPE.E_RAVEN);
        var book = Worker<MagicBookWorker>(new Vector3(4f, 0f), E_PEOPLE_TYPE.E_MAGIC_BOOK);
        // Each tree requires its flyer's worker type. Casting book to AbstractWorker gives the
        // tuple array one element type that raven also converts to.
        var trees = new[] {(8f, raven), (6f, (AbstractWorker) book)}.Select(t =>
        {
            var tree = MakeObject("tree", new Vector3(t.Item1, 0.5f), State("tree", 1f, new ResourceList {{Wood, 5}}));
            Set(tree, "_requiredWorkerType", t.Item2.WorkerType);
            return tree;
        }).ToList();
        Play(1.5f);
        trees.ForEach(Click);
        Play(0.5f);
        Assert.Equal(typeof(FlyingToWork), StateOf(raven.CharacterController));
        Play(8f);

        // Two trees of 5 wood give 10, and each flyer returns to where it was placed.
        Assert.Equal(10, Count(Wood));
        Assert.Equal(typeof(HomeIdleState), StateOf(raven.CharacterController));
        Assert.Equal(new Vector3(2f, 0f), raven.transform.position);
        Assert.Equal(new Vector3(4f, 0f), book.transform.position);
    }

    [Fact]
    public void W19_the_carpet_flies_out_waits_for_unloading_and_brings_the_bag()
    {
        Level();
        Worker<Worker>(Vector3.zero);
        (InteractableObject, CarpetWorker, InteractableObject) Workplace(float x)
        {
            // Each bazaar requires a villager and has its work point 4 units to its left. Its
            // carpet is a villager parented to the bazaar, with a bag child and an inactive unload
            // object that it waits on.
            var place = MakeObject("bazaar", new Vector3(x, 0f), State("trade", 1f, new ResourceList {{Gold, 3}}), State("sold", 1f));
            Set(place, "_requiredWorkerType", E_PEOPLE_TYPE.E_VILLAGER);
            var workPoint = Child(place, "work").transform;
            workPoint.position = new Vector3(x - 4f, 0f);
            Set(place, "_workPoint", workPoint);
            place.gameObject.AddComponent<CarpetWorkplaceController>();
            var carpet = Worker<CarpetWorker>(new Vector3(x, 0f), E_PEOPLE_TYPE.E_VILLAGER);
            carpet.transform.SetParent(place.transform);
            carpet.BagObject = Child(carpet, "bag");
            var unload = carpet.WaitForClickInteractable = MakeObject("unload", new Vector3(x, 0.5f), State("unload", 1f));
            unload.transform.SetParent(carpet.transform);
            unload.gameObject.SetActive(false);
            return (place, carpet, unload);
        }

        var (place, carpet, unload) = Workplace(8f);
        var (place2, carpet2, unload2) = Workplace(6f);
        Play(1.5f);

        // After 1.5 s both carpets have finished and wait. Clicking each unload object sends the
        // carpet back carrying its bag, and after 5 s more the two 3-gold trades give 6 gold, both
        // carpets are free and both places are sold.
        Click(place2);
        Click(place);
        Play(1.5f);
        Assert.Equal(typeof(CarpetWorkFinished), StateOf(carpet.CharacterController));
        Assert.Equal(typeof(CarpetWorkFinished), StateOf(carpet2.CharacterController));
        Click(unload);
        Click(unload2);
        Play(2.5f);
        Assert.Equal(typeof(CarpetMovingBack), StateOf(carpet.CharacterController));
        Assert.True(carpet.BagObject.activeSelf);
        Play(5f);

        Assert.Equal(6, Count(Gold));
        Assert.True(carpet.IsFree() && carpet2.IsFree());
        Assert.Equal(("sold", "sold"), (place.CurrentStateData.StateName, place2.CurrentStateData.StateName));
    }

    [Fact]
    public void W21_the_teleport_zone_moves_its_workers_to_its_point()
    {
        var (a, b) = Two();
        var c = Out(3f);
        // The blast prefab gets an Animator.
        L.WorkerTeleportPrefab = EngineLoop.NewPrefab("blast");
        L.WorkerTeleportPrefab.AddComponent<Animator>();
        // The zone at x 7 is set up while inactive, so the radar and the teleport point (2, 0.5)
        // are filled in before it starts.
        var zone = new GameObject("zone") {transform = {position = new Vector3(7f, 0f)}};
        zone.SetActive(false);
        var teleport = zone.AddComponent<TeleportZone>();
        Set(teleport, "_radarImage", Radar(zone));
        var to = new Vector3(2f, 0.5f);
        Set(teleport, "TeleportationPoint", new GameObject("to") {transform = {position = to}}.transform);
        zone.SetActive(true);
        Play(1.5f);

        // a and b near the zone go to the teleport point within 0.7 s, while c at 3 is outside and
        // stays. By 1.2 s b is idle and no blast clone remains.
        teleport.Activate();
        Assert.Equal(typeof(WorkerAnimationWaitState), S(b));
        Play(0.7f);
        Assert.Equal(to, a.transform.position);
        Assert.NotEqual(to, c.transform.position);
        Play(0.5f);

        Assert.Equal(typeof(IdleState), S(b));
        Assert.Null(GameObject.Find("blast(Clone)"));
    }

    [Fact]
    public void S2_InvisibilitySpell_makes_workers_see_through_and_unscareable()
    {
        var (a, b) = Two();
        Play(1.5f);

        // During the 1 s cast the workers are drawn at alpha 0.25 and cannot be scared. After 1.1
        // s alpha is 1 and scaring works again.
        Spell<InvisibilitySpell>(1f).Activate();
        Assert.Equal(0.25f, Alpha(b));
        Assert.False(a.CanBeScared);
        Play(1.1f);

        Assert.Equal(1f, Alpha(b));
        Assert.True(a.CanBeScared);
    }

    [Fact]
    public void S3_ShieldSpell_shields_the_workers()
    {
        var (a, b) = Two();
        Play(1.5f);

        // While the 1 s shield lasts, ScareMe returns false; after it ends, ScareMe succeeds.
        Spell<ShieldSpell>(1f).Activate();
        Assert.True(On(b, "SHIELD"));
        Assert.False(a.ScareMe());
        Play(1.1f);

        Assert.False(On(b, "SHIELD"));
        Assert.True(a.ScareMe());
    }

    [Fact]
    public void S4_SpeedUpSpell_speeds_the_workers_up()
    {
        var (a, b) = Two();
        Play(1.5f);

        var spell = Spell<SpeedUpSpell>(2f);
        // This is a 100 percent speed-up for 2 s. At 1 s the buff is 100 and a is near x 6.8;
        // after 2.1 s the buff is 0.
        spell.SpeedUpPercent = 100f;
        spell.Activate();
        Play(1f);
        Assert.Equal(100f, b.CharacterController.SpeedPercentBuff);
        Assert.InRange(a.transform.position.x, 6.7f, 6.9f);
        Play(1.1f);

        Assert.Equal(0f, a.CharacterController.SpeedPercentBuff);
    }

    [Fact]
    public void S5_StunZoneSpell_stuns_the_workers_in_its_zone_each_cycle()
    {
        var (a, b) = Two();
        L.StunInteractablePrefab = Prefab();
        var home = Worker<Worker>(Vector3.zero);
        // The stun zone sits at x 6 with a 3 s cycle. By 3.1 s one application has stunned both
        // workers that are out, while the home worker stays home.
        var spell = Zone<StunZoneSpell>(6f);
        spell.CycleLength = 3f;
        var applied = 0;
        spell.SpellAppliedEvent.AddListener(() => applied++);
        spell.gameObject.SetActive(true);
        Play(3.1f);

        Assert.Equal(1, applied);
        Assert.Equal(typeof(StunnedState), S(a));
        Assert.Equal(typeof(StunnedState), S(b));
        Assert.Equal(typeof(HomeIdleState), S(home));
    }

    [Fact]
    public void S6_ScareZoneSpell_scares_the_workers_in_its_zone()
    {
        var (a, b) = Two();
        var c = Out(2f);
        // This bare ScareZoneSpell at x 2 scares c. Its event is not listened to, so the count of
        // 2 comes from the zone at 7 (radius 1.2) scaring a and b.
        new GameObject("bare") {transform = {position = new Vector3(2f, 0f)}}.AddComponent<ScareZoneSpell>();
        var zone = Child(MakeObject("ent", new Vector3(7f, 0f)), "zone");
        zone.SetActive(false);
        var spell = zone.AddComponent<ScareZoneSpell>();
        spell.BorderRenderer = Radar(zone);
        spell.ZoneRadius = 1.2f;
        var scared = 0;
        spell.OnScaredTrigger.AddListener(() => scared++);
        spell.gameObject.SetActive(true);
        Play(1.2f);

        Assert.Equal(2, scared);
        Assert.Equal(typeof(ScaredState), S(a));
        Assert.Equal(typeof(ScaredState), S(b));
        Assert.Equal(typeof(ScaredState), S(c));
    }

    [Fact]
    public void S9_PoisonCloudSpell_slows_the_workers_in_reach_each_cycle()
    {
        var (a, b) = Two();
        var c = Out(3f);
        // The cloud sits at 6.5 with a 2 s cycle. By 2.1 s its particles play and a and b are
        // slowed by 50 percent, while c at 3 is out of reach.
        var spell = Zone<PoisonCloudSpell>(6.5f);
        spell.CycleLength = 2f;
        var particles = spell.gameObject.AddComponent<ParticleSystem>();
        Set(spell, "_poisonParticles", particles);
        spell.gameObject.SetActive(true);
        Play(2.1f);

        Assert.True(particles.isPlaying);
        Assert.True(a.CharacterController.HasActiveEffect(typeof(SlowEffect)));
        Assert.Equal(50f, b.CharacterController.SpeedPercentDebuff);
        Assert.Equal(0f, c.CharacterController.SpeedPercentDebuff);
    }

    [Fact]
    public void S14_FreezeWorkersSpell_freezes_the_scareable_workers()
    {
        var (a, b) = Two();
        L.FrozenInteractablePrefab = Prefab();
        var home = Worker<Worker>(Vector3.zero);
        Play(1.5f);

        // The freeze spell stones the workers that are out: a is in WorkerStonedState, and b has
        // its animator off and the frozen cure under it. The home worker is left alone.
        new GameObject("spell").AddComponent<FreezeWorkersSpell>().Activate();
        Play(0.1f);

        Assert.Equal(typeof(WorkerStonedState), S(a));
        Assert.False(b.CharacterController.Animator.enabled);
        Assert.NotNull(Held(b));
        Assert.Equal(typeof(HomeIdleState), S(home));
    }

    [Fact]
    public void CanBeScared_refuses_shielded_invisible_or_held_workers()
    {
        var (a, b) = Two();
        var c = Out(4f);
        Play(1.5f);
        // The shield blocks a scare on a and invisibility blocks a stun on b. c, already scared
        // once, refuses a second scare.
        a.CharacterController.ApplyEffect(new ShieldEffect(a.CharacterController, 5f));
        b.CharacterController.ApplyEffect(new InvisibilityEffect(b.CharacterController, 5f));
        c.ScareMe();

        Assert.False(a.ScareMe());
        Assert.False(b.CanBeStunned);
        Assert.False(c.ScareMe());
    }
}
