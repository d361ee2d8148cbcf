/*
 * Scenario tests for enemy kinds, plus one test of how boars claim fields. The kinds are scorpion,
 * spirit, penguin, shroom, bear, boar, mummy, succubus, werewolf and wolf. Here Enemy<T> returns
 * the prefab's component, not a spawned enemy, and leaves spawning to the spawn point once play
 * begins. Changes made to that prefab before playing therefore reach the spawned copy, and
 * Spawned<T> fetches it afterwards. Working, Fx and Zone build busy workers, one-state effect
 * prefabs and inactive zone spells, and each test then plays set spans and checks states between
 * them.
 */
using System;
using game;
using Interactable;
using UnityEngine;
using Xunit;

public class EnemyKindsTests : GameTest
{
    // The prefab of a T spawned at the road's end (x 10) at level start, patrolling the given road points.
    private static T Enemy<T>(float zone, params int[] patrol) where T : CEnemy
    {
        var graph = new GameObject("graph").AddComponent<Graph>();
        foreach (var i in patrol) graph.Points.Add(new GraphPoint {Point = new Vector3(i * 2f, 0f)});
        var prefab = EngineLoop.NewPrefab(typeof(T).Name);
        prefab.AddComponent<Animator>();
        var enemy = prefab.AddComponent<T>();
        enemy.Config.ThreatZoneCollider = prefab.AddComponent<SphereCollider>();
        enemy.Config.ThreatZoneCollider.radius = zone;
        var go = new GameObject("spawner") {transform = {position = new Vector3(10f, 0f)}};
        go.SetActive(false);
        var spawner = go.AddComponent<EnemySpawnPoint>();
        spawner.MovingGraph = graph;
        spawner.EnemyPrefab = prefab;
        // Unlike EnemyKinds2Tests, no limit is set and no spawn job is started here, so the enemy
        // appears only during play.
        go.SetActive(true);
        return enemy;
    }

    /// <summary>
    /// Index 0 assumes the enemy under test is the first active one. In the wolf test, summoned
    /// enemies follow it in the list.
    /// </summary>
    private static T Spawned<T>() where T : CEnemy => (T) CUnitController.Instance.GetActiveEnemies()[0];

    private static GameObject Child(Component parent, string name, params Type[] types)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        // Each given component type is added to the child.
        foreach (var type in types) go.AddComponent(type);
        return go;
    }

    // A level prefab an affliction puts on a worker: one 1 s state a worker works off.
    private static InteractableObject Fx(string name)
    {
        var io = EngineLoop.NewPrefab(name).AddComponent<InteractableObject>();
        // The prefab holds one 1 s state named after the prefab, so the asserts can spot the
        // "(Clone)" Unity gives its copy.
        io.GetComponent<StateController>().GetStates.Add(State(name, 1f));
        return io;
    }

    // A worker sent from the door to work a tree at x for a long while.
    private static Worker Working(float x)
    {
        var worker = Worker<Worker>(Vector3.zero);
        Child(worker, "stoned_pos");
        // The 60 s tree keeps the worker busy for the whole test, unless an enemy interrupts it.
        Click(MakeObject("tree", new Vector3(x, 0.5f), State("tree", 60f)));
        return worker;
    }

    // A zone spell child of the enemy prefab, inactive until the enemy's state turns it on.
    private static T Zone<T>(CEnemy enemy) where T : Component
    {
        // The zone child carries a progress bar and particles and stays inactive until the enemy's
        // state turns it on.
        var go = Child(enemy, "zone", typeof(CProgressBar), typeof(ParticleSystem));
        go.SetActive(false);
        var radar = Child(go.transform, "radar", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        radar.sprite = Wood;
        var spell = go.AddComponent<T>();
        // Set assigns the spell's private radar image and progress bar from the children built
        // here.
        Set(spell, "_radarImage", radar);
        Set(spell, "_progressBar", go.GetComponent<CProgressBar>());
        return spell;
    }

    private static Type S(Component c) => StateOf(c.GetComponent<game.CharacterController>());

    [Fact]
    public void E8_Scorpion_stuns_a_worker_in_its_zone_then_patrols_again()
    {
        Level(6);
        // StunPrefab is set on the prefab after the spawner is placed, and the spawned scorpion
        // still gets it.
        Enemy<Scorpion>(2.5f, 5, 3).StunPrefab = Fx("sting");
        var worker = Working(8f);
        Play(3f);
        Assert.Equal(typeof(ScorpionStunWorkerState), S(Spawned<Scorpion>()));
        // The stun runs in two steps: the worker first waits for the scorpion's animation, then
        // 1.5 s later it is stunned, with the sting copy as its child.
        Assert.Equal(typeof(WorkerAnimationWaitState), S(worker));
        Play(1.5f);

        Assert.Equal(typeof(StunnedState), S(worker));
        Assert.Equal("sting(Clone)", worker.GetComponentInChildren<InteractableObject>().name);
        Assert.Equal(typeof(EnemyPatrolState), S(Spawned<Scorpion>()));
    }

    [Fact]
    public void E9_Spirit_turns_a_worker_in_its_zone_to_stone()
    {
        // The spirit uses the level's StonedInteractablePrefab instead of one of its own.
        Level(6).StonedInteractablePrefab = Fx("stone");
        Enemy<Spirit>(2.5f, 5, 3);
        var worker = Working(8f);
        Play(3f);
        Assert.Equal(typeof(PutWorkerIntoStoneState), S(Spawned<Spirit>()));
        Play(1.5f);

        Assert.Equal(typeof(WorkerStonedState), S(worker));
        Assert.Equal("stone(Clone)", worker.GetComponentInChildren<InteractableObject>().name);
        Assert.Equal(typeof(EnemyPatrolState), S(Spawned<Spirit>()));
    }

    [Fact]
    public void E10_Penguin_walks_its_path_then_scares_a_worker_within_its_attack_radius()
    {
        Level(6);
        // The penguin has a zero threat zone radius and patrols only x 8.
        var penguin = Enemy<Penguin>(0f, 4);
        Child(penguin, "radar_image", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = Wood;
        var worker = Working(6f);
        var far = Working(2f);
        Play(3f);
        var radar = Spawned<Penguin>().transform.Find("radar_image").gameObject;
        Assert.False(radar.activeSelf);
        // Hovering over the penguin shows its radar image, which is hidden until then.
        Spawned<Penguin>().gameObject.SendMessage("OnMouseEnter");
        Assert.True(radar.activeSelf);
        Play(1f);

        // The worker at x 6 is scared, while the one at x 2 keeps working.
        Assert.Equal(typeof(ScaredState), S(worker));
        Assert.Equal(typeof(WorkingState), S(far));
    }

    [Fact]
    public void E11_Shroom_walks_its_path_then_its_poison_cloud_slows_workers()
    {
        Level(6);
        var shroom = Enemy<Shroom>(0f, 4);
        var cloud = Zone<PoisonCloudSpell>(shroom);
        Set(cloud, "_poisonParticles", cloud.GetComponent<ParticleSystem>());
        cloud.CycleLength = 2f;
        // The cloud covers 2.5 around the shroom at x 8. That reaches the worker at x 6, 2 away,
        // but not the one at x 2, 6 away.
        cloud.AttackRadius = 2.5f;
        var worker = Working(6f);
        var far = Working(2f);
        Play(2.9f);
        // At 2.9 s no slow has been applied yet. By 4.9 s the worker's speed debuff is 50 percent.
        Assert.False(worker.CharacterController.HasActiveEffect(typeof(SlowEffect)));
        Play(2f);

        Assert.Equal(50f, worker.CharacterController.SpeedPercentDebuff);
        Assert.False(far.CharacterController.HasActiveEffect(typeof(SlowEffect)));
    }

    [Fact]
    public void E12_Bear_walks_then_blocks_the_road_and_stuns_workers_in_its_zone()
    {
        Level(6).StunInteractablePrefab = Fx("stun");
        var bear = Enemy<Bear>(0f, 3);
        // The InteractableObject on the prefab gives the spawned bear a danger weight to check.
        bear.gameObject.AddComponent<InteractableObject>();
        var stun = Zone<StunZoneSpell>(bear);
        stun.CycleLength = 2f;
        stun.StunZoneRadius = 2.5f;
        var worker = Working(4f);
        var far = Working(0f);
        Play(1.5f);
        // The bear's danger weight is 0 while it walks. Once it blocks the road at x 6, the weight
        // is 1, and road point 3 becomes the dangerous point between points 0 and 5.
        Assert.Equal(0, Spawned<Bear>().GetComponent<InteractableObject>().DangerWeight);
        Play(2.5f);
        Assert.Equal(1, Spawned<Bear>().GetComponent<InteractableObject>().DangerWeight);
        var road = CWaypoints.Instance.Points;
        Assert.Same(road[3], CWaypoints.Instance.GetRoadDangerousPoint(road[0], road[5]));
        Play(2f);

        Assert.Equal(typeof(StunnedState), S(worker));
        // The stun zone of 2.5 reaches the worker at x 4 but not the one at x 0.
        Assert.Equal(typeof(WorkingState), S(far));
    }

    [Fact]
    public void E13_Boar_blocks_the_nearest_free_field_then_the_next()
    {
        Level(6);
        Enemy<Boar>(0f, 3);
        var fields = Array.ConvertAll(new[] {6f, 2f, 8f}, x => MakeObject("field", new Vector3(x, 0.5f), State("wheat", 60f), State("blocked", 1f)));
        // Only the fields at x 6 and x 2 are tagged "Field". The field at x 8 is never blocked and
        // keeps its wheat.
        fields[0].gameObject.tag = fields[1].gameObject.tag = "Field";
        var worker = Worker<Worker>(Vector3.zero);
        Click(fields[0]);
        Play(2.8f);
        Assert.Equal(typeof(WorkingState), S(worker));
        // By 3.5 s the boar has blocked the field being worked at x 6, and its worker has gone
        // idle. The field at x 2 is blocked 5 s later.
        Play(0.7f);
        Assert.Equal("blocked", fields[0].CurrentStateData.StateName);
        Assert.Equal(typeof(IdleState), S(worker));
        Assert.Equal("wheat", fields[1].CurrentStateData.StateName);
        Play(5f);

        Assert.Equal("blocked", fields[1].CurrentStateData.StateName);
        Assert.Equal("wheat", fields[2].CurrentStateData.StateName);
    }

    [Fact]
    public void A_field_claimed_by_one_boar_is_not_claimed_by_another_nor_released_by_it()
    {
        Level(6);
        var field = MakeObject("field", new Vector3(8f, 0.5f), State("wheat", 1f));
        field.gameObject.tag = "Field";
        var (a, b) = (new GameObject("a").AddComponent<Boar>(), new GameObject("b").AddComponent<Boar>());

        // The first boar claims the only field. The second gets null while the claim stands.
        Assert.Same(field, a.SetFieldTarget());
        Assert.Null(b.SetFieldTarget());
        // A release by a boar that does not hold the claim leaves the claim in place. Only the
        // owner's release frees the field for the second boar.
        b.ReleaseFieldTarget(field);
        Assert.Null(b.SetFieldTarget());
        a.ReleaseFieldTarget(field);
        Assert.Same(field, b.SetFieldTarget());
    }

    [Fact]
    public void E14_Mummy_blocks_a_building_until_workers_unwrap_it_then_dies_and_frees_it()
    {
        Level(6);
        Enemy<Mummy>(0f, 3);
        var house = MakeObject("house", new Vector3(4f, 0.5f), State("house", 1f));
        var parts = Array.ConvertAll(new[] {"workplace", "mummy_interface"}, n => MakeObject(n, new Vector3(4f, 0.5f), State(n, 1f)));
        parts[0].gameObject.AddComponent<BuildingWorkerController>();
        var go = Child(house, "building");
        // The building object stays inactive until its workplace and house are set, then it is
        // switched on.
        go.SetActive(false);
        Child(go.transform, "bar", typeof(CProgressBar));
        var building = go.AddComponent<YankeeBuilding>();
        Set(building, "_workplace", parts[0].GetComponent<BuildingWorkerController>());
        Set(building, "_buildingIO", house);
        go.SetActive(true);
        foreach (var part in parts) part.transform.SetParent(house.transform);
        // The mummy interface starts hidden.
        parts[1].gameObject.SetActive(false);
        Worker<Worker>(Vector3.zero);
        Play(4.5f);
        var mummy = Spawned<Mummy>();
        // After 4.5 s the mummy blocks the building and is itself invisible.
        Assert.True(building.IsBlocked);
        Assert.False(mummy.CharacterController.IsVisible);
        // Sending the worker to the interface unwraps the mummy. The building is freed, and both
        // the interface and the mummy end up inactive.
        Click(parts[1]);
        Play(3f);

        Assert.False(building.IsBlocked);
        Assert.False(parts[1].gameObject.activeSelf);
        Assert.False(mummy.gameObject.activeSelf);
    }

    [Fact]
    public void E15_Succubus_charms_a_worker_leads_it_to_her_spawn_point_and_dies_there()
    {
        var level = Level(6);
        // Set gives the level a BonusesController with a 1 s succubus pause.
        Set(level, "_bonusesController", level.gameObject.AddComponent<BonusesController>());
        Set(level.BonusesController, "_succubusAnimationPause", 1f);
        Enemy<Succubus>(2.5f, 3).CharmCastingTime = 1f;
        var shielded = Working(4f);
        // A 60 s shield covers one of the two workers at x 4. The other worker is the one the test
        // expects to be charmed.
        shielded.CharacterController.ApplyEffect(new ShieldEffect(shielded.CharacterController, 60f));
        var worker = Working(4f);
        Play(4.5f);
        var succubus = Spawned<Succubus>();
        Assert.Equal(typeof(SuccubusCastCharm), S(succubus));
        Play(1f);
        Assert.Equal(typeof(WorkerCharmedState), S(worker));
        // While charmed, the worker is left out of GetWorkers, so the count is 1. It is back to 2
        // once the succubus is gone.
        Assert.Single(CUnitController.Instance.GetWorkers());
        Play(3.5f);

        Assert.False(succubus.gameObject.activeSelf);
        Assert.Equal(typeof(IdleState), S(worker));
        // The worker is led toward the spawn point at x 10 and ends past x 7.
        Assert.True(worker.transform.position.x > 7f);
        Assert.Equal(2, CUnitController.Instance.GetWorkers().Count);
    }

    [Fact]
    public void E16_Werewolf_curses_and_scares_a_working_worker()
    {
        Level(6);
        Enemy<Werewolf>(2.5f, 3, 1);
        var worker = Working(4f);
        Play(3.5f);
        // The scare also puts a WerewolfEffect on the worker. A second later the werewolf has
        // moved on to its behavior state.
        Assert.Equal(typeof(EnemyAnimatedScareState), S(Spawned<Werewolf>()));
        Assert.Equal(typeof(ScaredState), S(worker));
        Assert.True(worker.CharacterController.HasActiveEffect(typeof(WerewolfEffect)));
        Play(1f);

        Assert.Equal(typeof(WerewolfBehaviorState), S(Spawned<Werewolf>()));
    }

    [Fact]
    public void E17_Wolf_scares_a_working_worker_then_summons()
    {
        Level(6);
        var wolf = Enemy<Wolf>(2.5f, 3, 1);
        wolf.SummonPrefab = EngineLoop.NewPrefab("skeleton");
        wolf.SummonPrefab.AddComponent<Animator>();
        // The summon prefab is a plain CEnemy with an Animator, and 2 are summoned.
        wolf.SummonPrefab.AddComponent<CEnemy>();
        wolf.SummonCount = 2;
        var worker = Working(4f);
        Play(4.5f);
        // At 4.5 s the worker is still working. It is scared by 5.2 s.
        Assert.Equal(typeof(WorkingState), S(worker));
        Play(0.7f);
        Assert.Equal(typeof(ScaredState), S(worker));
        Play(2.5f);

        var enemies = CUnitController.Instance.GetActiveEnemies();
        // The wolf plus its 2 summons make 3 active enemies, and the last one is marked as
        // summoned.
        Assert.Equal(3, enemies.Count);
        Assert.True(enemies[2].IsSummoned);
    }
}
