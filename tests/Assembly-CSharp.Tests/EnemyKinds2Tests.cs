/*
 * Scenario tests for later enemy kinds, run on a started level: a vampire and its base, pumpkin
 * heads, a tiger boss, a goblin and its base, a goblin thief, a fire spirit and Argavein. Enemy<T>
 * builds a prefab with an Animator, a SphereCollider threat zone and T, and lets the test's setup
 * configure it. It then places an EnemySpawnPoint at x with a patrol Graph, starts its spawn job,
 * and returns the spawned instance rather than the prefab. Out, Prefab, Hero and Child build
 * strolling workers, one-state effect prefabs, armed heroes and named child objects. Each test
 * plays fixed spans of time and checks states, resources and positions in between.
 */
using System.Linq;
using game;
using Interactable;
using UnityEngine;
using Xunit;

public class EnemyKinds2Tests : GameTest
{
    // An enemy of kind T from a spawn point at x, patrolling road points, its threat zone of radius r.
    private static T Enemy<T>(float x, float r, System.Action<T> setup, params int[] patrol) where T : CEnemy
    {
        var graph = new GameObject("graph").AddComponent<Graph>();
        // Patrol numbers are road indexes scaled by 2 into x. For example, 5 and 3 give points at
        // x 10 and x 6.
        foreach (var i in patrol) graph.Points.Add(new GraphPoint {Point = new Vector3(i * 2f, 0f)});
        var prefab = EngineLoop.NewPrefab(typeof(T).Name);
        prefab.AddComponent<Animator>();
        var zone = prefab.AddComponent<SphereCollider>();
        zone.radius = r;
        var enemy = prefab.AddComponent<T>();
        enemy.Config.ThreatZoneCollider = zone;
        // Setup runs on the prefab before anything is spawned, so every copy carries its settings.
        setup?.Invoke(enemy);
        var go = new GameObject("spawner") {transform = {position = new Vector3(x, 0f)}};
        // The spawner stays inactive until its graph, prefab and limit are assigned. Whatever it
        // does on activation therefore sees them already set.
        go.SetActive(false);
        var spawner = go.AddComponent<EnemySpawnPoint>();
        spawner.MovingGraph = graph;
        spawner.EnemyPrefab = prefab;
        spawner.EnemiesLevelLimit = 1;
        go.SetActive(true);
        spawner.StartSpawnJob();
        var enemies = CUnitController.Instance.GetActiveEnemies();
        // The newest active enemy is taken, so tests with several spawners each get their own.
        // This requires StartSpawnJob to have added the enemy to the list before it returns.
        return (T) enemies[enemies.Count - 1];
    }

    // The level, started: its spawn points start on their own.
    private static CLevelController Lvl()
    {
        var level = Level(6);
        // A tenth of a second of play lets the level and its spawn points start.
        Play(0.1f);
        return level;
    }

    // A worker at x (it strolls home), with the child an infection stands on.
    private static Worker Out(float x)
    {
        var w = Worker<Worker>(new Vector3(x, 0f));
        // Parenting with false keeps the child at local zero, so it sits on the worker's origin.
        new GameObject("stoned_pos").transform.SetParent(w.transform, false);
        return w;
    }

    // A level prefab of one worked state (an infection, a stun).
    private static InteractableObject Prefab()
    {
        var io = EngineLoop.NewPrefab("fx").AddComponent<InteractableObject>();
        // The prefab holds one state lasting 1 s.
        io.GetComponent<StateController>().GetStates.Add(State("fx", 1f));
        return io;
    }

    private static BaseHero Hero(E_PEOPLE_TYPE type = E_PEOPLE_TYPE.E_HERO)
    {
        var hero = Worker<BaseHero>(Vector3.zero, type);
        // The FightingWeapon component lets the hero fight, which the pumpkin head test expects.
        hero.gameObject.AddComponent<FightingWeapon>();
        return hero;
    }

    private static Transform Child(Component parent, string name)
    {
        var t = new GameObject(name).transform;
        t.SetParent(parent.transform, false);
        return t;
    }

    /// <summary>
    /// S reads the state of the CharacterController on the same object as c.
    /// </summary>
    private static System.Type S(Component c) => StateOf(c.GetComponent<CharacterController>());

    [Fact]
    public void E18_Vampire_bites_a_worker_in_its_zone_then_spares_the_next_until_its_cooldown_ends()
    {
        Lvl().VampireInfectionPrefab = Prefab();
        // The vampire spawns at x 10 with a 1.5 zone and patrols x 10 and x 6. Worker b, at x 8,
        // lies first on its way and is bitten.
        var vampire = Enemy<Vampire>(10f, 1.5f, null, 5, 3);
        var a = Out(6f);
        var b = Out(8f);
        Play(3.2f);
        Assert.Equal(typeof(InfectedState), S(b));
        Assert.True(vampire.IsBiteCooldown);
        // The vampire ends within 1.5 of worker a, so a is inside its zone. Worker a still stays
        // idle because the bite cooldown is running.
        Assert.InRange(vampire.transform.position.x - a.transform.position.x, 0f, 1.5f);
        Assert.Equal(typeof(IdleState), S(a));
        // Another 3.2 s is long enough for the cooldown to end.
        Play(3.2f);
        Assert.False(vampire.IsBiteCooldown);
    }

    [Fact]
    public void E19_VampireBase_sends_a_vampire_that_carries_the_worker_to_the_base()
    {
        Lvl();
        // the vampire hides the worker's model while it carries it
        var go = new GameObject("worker", typeof(SphereCollider)) {transform = {position = new Vector3(8f, 0f)}};
        // A "model" child with an Animator is what the vampire hides while it carries the worker.
        new GameObject("model", typeof(Animator)).transform.SetParent(go.transform, false);
        var worker = go.AddComponent<Worker>();
        var prefab = EngineLoop.NewPrefab("vampire");
        prefab.AddComponent<Animator>();
        var bag = new GameObject("bag");
        bag.transform.SetParent(prefab.transform);
        // Set assigns the private bag field to a child of the prefab, so each spawned vampire
        // carries its own copy of the bag.
        Set(prefab.AddComponent<Vampire>(), "bag", bag);
        var cave = new GameObject("cave") {transform = {position = new Vector3(4f, 3f)}}.AddComponent<VampireBase>();
        Set(cave, "vampirePrefab", prefab.GetComponent<Vampire>());
        // The level plays before the catch, so the base has started by then.
        Play(1.5f);
        cave.CatchWorker(worker);
        Play(0.2f);
        var vampire = Object.FindObjectOfType<Vampire>();
        // Right after the catch, the worker waits for the vampire to come.
        Assert.Equal(typeof(WaitForWampireState), S(worker));
        Play(3f);
        Assert.Equal(typeof(CapturedByGoblinState), S(worker));
        Assert.True(vampire.transform.Find("bag").gameObject.activeSelf);
        Play(5f);
        // Unity's overloaded equality reports a destroyed object as null, so this checks that the
        // vampire was removed after the delivery.
        Assert.True(vampire == null);
        Assert.Equal(new IWorker[] {worker}, cave.CapturedWorkers);
        // The captured worker is listed by the base and stands at the base's position, (4, 3).
        Assert.Equal(cave.transform.position, worker.transform.position);
    }

    // A pumpkin head asleep for 2 s (after its trigger if it has one), patrolling back and forth, targeted for 5 gold.
    private static PumpkinHead Pumpkin(float x, PumpkinHeadAdditionalEffect effect, bool trigger = false) =>
        Enemy<PumpkinHead>(x, 2f, p =>
        {
            p.StartDuration = 2f;
            p.AdditionalEffect = effect;
            p.Interaction = p.GetComponent<MouseEvents>();
            p.PropertyBlockHolder = p.gameObject.AddComponent<PropertyBlockHolder>();
            p.StartWithTrigger = trigger;
            // Only pumpkins started with a trigger get a GameEventTrigger, which a test later
            // activates.
            if (trigger) p.gameObject.AddComponent<GameEventTrigger>();
            p.Config.SetTargetPrice[Gold] = 5;
        }, (int) x / 2, (int) x / 2 - 1);

    [Fact]
    public void E20_PumpkinHead_wakes_on_its_timer_scares_its_zone_and_stops_once_targeted_by_a_paid_click()
    {
        Lvl();
        var hero = Hero();
        var worker = Out(10f);
        var pumpkin = Pumpkin(10f, PumpkinHeadAdditionalEffect.NONE);
        CLevelController.Instance.AddResources(new ResourceList {{Gold, 5}});
        // A click while the pumpkin still sleeps costs nothing, so the gold stays at 5.
        Click(pumpkin);
        Assert.Equal(5, Count(Gold));
        Play(3.5f);
        // After 3.5 s the 2 s sleep has ended. The worker at the pumpkin's x is then inside its 2
        // zone and scared.
        Assert.True(pumpkin.IsActivated);
        Assert.Equal(typeof(ScaredState), S(worker));
        // This click on an awake pumpkin spends all 5 gold and stops it.
        Click(pumpkin);
        Assert.Equal(0, Count(Gold));
        Assert.True(pumpkin.IsStopped);
        Play(3f);
        Assert.Equal(typeof(FightingState), S(hero));
        // The hero fights the pumpkin where it stands, so it has not moved from x 10.
        Assert.Equal(10f, pumpkin.transform.position.x);
        Play(3f);
        Assert.False(pumpkin.gameObject.activeSelf);
    }

    [Fact]
    public void E20_PumpkinHeads_woken_by_their_trigger_poison_or_stun_their_zone()
    {
        Lvl().StunInteractablePrefab = Prefab();
        var (a, b) = (Out(8f), Out(4f));
        var poison = Pumpkin(8f, PumpkinHeadAdditionalEffect.POISON, true);
        var stun = Pumpkin(4f, PumpkinHeadAdditionalEffect.STUN, true);
        Play(1.5f);
        // Pumpkins started with a trigger do not wake on their timer alone. After 1.5 s the worker
        // at x 8 is still idle.
        Assert.Equal(typeof(IdleState), S(a));
        foreach (var p in new[] {poison, stun}) p.GetComponent<GameEventTrigger>().Activate();
        Play(2.5f);
        // The poison pumpkin both slows and scares. The stun pumpkin uses the level's
        // StunInteractablePrefab and stuns the worker at x 4.
        Assert.True(a.CharacterController.HasActiveEffect(typeof(SlowEffect)));
        Assert.Equal(typeof(ScaredState), S(a));
        Assert.Equal(typeof(StunnedState), S(b));
    }

    [Fact]
    public void E21_TigerBoss_set_on_fire_by_the_wife_is_fought_by_the_hero_and_runs_off_on_death()
    {
        Lvl();
        var (hero, wife) = (Hero(), Hero(E_PEOPLE_TYPE.E_WIFE));
        var fired = 0;
        var tiger = Enemy<TigerBoss>(10f, 1f, t =>
        {
            // Set assigns the tiger's private timer, fire time, fire block and death point. The
            // death point sits at x 10, where the tiger must end.
            Set(t, "timer", Child(t, "timer").gameObject.AddComponent<CountDownTimer>());
            Set(t, "timeOnFire", 10f);
            Set(t, "fireBlock", Child(t, "fire"));
            Set(t, "onDeathPoint", new GameObject("den") {transform = {position = new Vector3(10f, 0f)}}.transform);
            (t.mana, t.gold) = (Wood, Gold);
            // At first only the wife can target the tiger, for 100 wood.
            t.Config.CanBeTargetedBy = E_PEOPLE_TYPE.E_WIFE;
            t.Config.SetTargetPrice[Wood] = 100;
        }, 5, 4);
        tiger.OnFireTrapActivated.AddListener(() => fired++);
        // The 100 wood pays for the wife's click, and the 80 gold is what the second click spends.
        CLevelController.Instance.AddResources(new ResourceList {{Wood, 100}, {Gold, 80}});
        Play(1.5f);
        Click(tiger);
        Play(3f);
        Assert.Equal(typeof(TigerBossOnFireState), S(tiger));
        // The fire trap event is raised exactly once.
        Assert.Equal(1, fired);
        Play(5f);
        Assert.Equal(typeof(IdleState), S(wife));
        // Once the wife has set the tiger on fire and gone back to idle, it becomes a target for
        // the hero, with the fire still showing.
        Assert.Equal(E_PEOPLE_TYPE.E_HERO, tiger.Config.CanBeTargetedBy);
        Assert.True(tiger.transform.Find("fire").gameObject.activeSelf);
        Click(tiger);
        // The hero's click spends all 80 gold.
        Assert.Equal(0, Count(Gold));
        Play(6f);
        // After its death, the fire is hidden and the tiger is invisible and disabled at its death
        // point.
        Assert.False(tiger.transform.Find("fire").gameObject.activeSelf);
        Assert.Equal(typeof(InvisibleDisabledState), S(tiger));
        Assert.Equal(10f, tiger.transform.position.x);
    }

    [Fact]
    public void E22_Goblin_kicks_a_worker_of_its_zone_into_its_base_and_is_detained_by_the_hero()
    {
        Lvl();
        var hero = Hero();
        var worker = Out(8f);
        var cave = new GameObject("cave") {transform = {position = new Vector3(10f, 3f)}}.AddComponent<GoblinBase>();
        // goblins are detained, not fought
        var goblin = Enemy<Goblin>(10f, 1.5f, g => (g.GoblinBase, g.Config.IsImmuneToDamage) = (cave, true), 5, 3);
        Play(3f);
        Assert.Equal(typeof(CapturedByGoblinState), S(worker));
        Assert.Equal(new IWorker[] {worker}, cave.CapturedWorkers);
        // Clicking the goblin sends the hero, who detains it. About 3 s after being detained, the
        // goblin is back on patrol and the hero is idle again.
        Click(goblin);
        Play(3f);
        Assert.Equal(typeof(GoblinDetainedState), S(goblin));
        Play(3f);
        Assert.Equal(typeof(EnemyPatrolState), S(goblin));
        Assert.Equal(typeof(IdleState), S(hero));
    }

    [Fact]
    public void E23_GoblinThief_carries_off_a_targets_income_and_once_caught_drops_the_loot_for_the_player()
    {
        Lvl();
        Hero();
        // Two fields, at x 8 and x 2, each have a 1 s wheat state worth 5 gold.
        var fields = new[] {8f, 2f}.Select(x => MakeObject("field", new Vector3(x, 0.5f), State("wheat", 1f, new ResourceList {{Gold, 5}}))).ToArray();
        var regrow = State("regrow", 3f);
        regrow.TimeState = true;
        // Only the field at x 2 has more after its wheat: a 3 s timed regrow state, then a second
        // wheat state.
        fields[1].StatesApi.GetStates.AddRange(new[] {regrow, State("wheat2", 1f, new ResourceList {{Gold, 5}})});
        var thief = Enemy<GoblinThief>(10f, 1f, g =>
        {
            (g.CycleCooldown, g.Config.IsImmuneToDamage, g.collider) = (1f, true, g.gameObject.AddComponent<BoxCollider2D>());
            g.Targets.AddRange(fields);
        }, 5);
        Play(5.5f);
        // The field at x 8 has no state left once its wheat is taken. Its stolen income is not yet
        // counted at this point.
        Assert.Null(fields[0].CurrentStateData);
        Assert.Equal(typeof(GoblinThiefWaitState), S(thief));
        Assert.Equal(0, thief.StolenResources[Gold]);
        Play(6f);
        Assert.Equal(5, thief.StolenResources[Gold]);
        // Clicking the thief once it has stolen 5 gold gets it detained. Its collider is disabled
        // while it is held.
        Click(thief);
        Play(2f);
        Assert.Equal(typeof(GoblinDetainedState), S(thief));
        Assert.False(thief.collider.enabled);
        Play(3f);
        Assert.Equal(typeof(GoblinThiefPanicState), S(thief));
        // After the panic starts, the stolen 5 gold is in the player's count. The field at x 2 is
        // back on its second wheat state and can be clicked again.
        Assert.Equal(5, Count(Gold));
        Assert.Equal("wheat2", fields[1].CurrentStateData.StateName);
        Assert.False(fields[1].MouseEvents.IsInteractionDisabled);
        Play(5f);
        // 5 s later the thief is heading for a target again, with its collider re-enabled.
        Assert.Equal(typeof(GoblinThiefMoveToTarget), S(thief));
        Assert.True(thief.collider.enabled);
    }

    [Fact]
    public void E24_FireSpirit_relights_the_put_out_flames_of_its_list()
    {
        Lvl();
        var flames = new[] {4f, 8f}.Select(x => MakeObject("flame", new Vector3(x, 0.5f), State("fire", 1f))).ToArray();
        // The fire spirit has no patrol points, only its list of flames.
        Enemy<FireSpirit>(10f, 1f, f => f.Flames.AddRange(flames));
        // The two flames are put out in different ways: one object is deactivated, and the other
        // is moved past its only state, so its state data becomes null.
        flames[0].gameObject.SetActive(false);
        flames[1].StatesApi.NextState();
        Play(5.5f);
        Assert.True(flames[0].gameObject.activeSelf);
        // The deactivated flame comes back first. The one with no state is still out at 5.5 s.
        Assert.Null(flames[1].CurrentStateData);
        Play(3f);
        // The null-conditional lets a flame with no state fail this assert instead of throwing.
        Assert.All(flames, f => Assert.Equal("fire", f.CurrentStateData?.StateName));
    }

    [Fact]
    public void E25_Argavein_breaks_every_altar_it_can_reach_then_goes_home()
    {
        Lvl();
        var marks = new GameObject[2];
        // The select index lets each altar's hidden mark be kept in marks at the same position.
        var altars = new[] {6f, 2f}.Select((x, i) =>
        {
            var altar = MakeObject("altar", new Vector3(x, 0.5f), State("power", 1f), State("repair", 1f));
            marks[i] = Child(altar, "mark").gameObject;
            marks[i].SetActive(false);
            // Set links the indicator's private _brokenMark to the hidden mark, which shows once
            // the altar is broken.
            Set(Child(altar, "indicator").gameObject.AddComponent<AltarIndicator>(), "_brokenMark", marks[i]);
            return altar;
        }).ToArray();
        var bear = MakeObject("bear", new Vector3(4f, 0f), State("bear", 1f));
        // A bear at x 4 with danger weight 1 stands between the altar at x 6 and the altar at x 2.
        bear.DangerWeight = 1;
        var argavein = Enemy<Argavein>(10f, 1f, a => a.Altars.AddRange(altars));
        Play(6.5f);
        // Only the reachable altar at x 6 is broken and switched to "repair". The one at x 2 keeps
        // "power", and Argavein is back home at x 10.
        Assert.Equal("repair", altars[0].CurrentStateData.StateName);
        Assert.True(marks[0].activeSelf);
        Assert.Equal("power", altars[1].CurrentStateData.StateName);
        Assert.False(marks[1].activeSelf);
        Assert.Equal(10f, argavein.transform.position.x);
        // Clearing the bear's danger weight opens the road, so the altar at x 2 is broken next.
        bear.DangerWeight = 0;
        Play(10f);
        Assert.True(marks[1].activeSelf);
        Worker<Worker>(Vector3.zero);
        Play(1.5f);
        // A worker sent to the broken altar ends its repair state, which leaves it with no state
        // and hides its mark.
        Click(altars[1]);
        Play(5f);
        Assert.Null(altars[1].CurrentStateData);
        Assert.False(marks[1].activeSelf);
    }
}
