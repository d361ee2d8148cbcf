/*
 * Exercises enemy spawning, pooling, patrols, freezing, killing, towers, spells and hero fights on
 * a booted six-point level. Each test builds its scene from the Spawner, Tower and Hero helpers
 * and the GameTest base helpers. It then advances simulated time with Play and reads the
 * active-enemy list, controller states and award progress. Enemies asks the unit controller again
 * on every access, so reads taken around a Play show what happened in between.
 */
using System.Collections.Generic;
using game;
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{
    private static List<IEnemy> Enemies => CUnitController.Instance.GetActiveEnemies();

    /// <summary>A spawn point at the road's end (x 10) whose skeletons patrol the given road points.</summary>
    private static EnemySpawnPoint Spawner(int max, float cooldown, params int[] patrol)
    {
        var graph = new GameObject("graph").AddComponent<Graph>();
        // Patrol values are road indices: each becomes a graph point at x = 2·i, so Spawner(2, 3f,
        // 5, 3) patrols x 10 and then x 6, starting from the spawner at x 10.
        foreach (var i in patrol) graph.Points.Add(new GraphPoint {Point = new Vector3(i * 2f, 0f)});
        var prefab = EngineLoop.NewPrefab("skeleton");
        prefab.AddComponent<Animator>();
        prefab.AddComponent<SphereCollider>();
        new GameObject("iceblock", typeof(Animator)).transform.SetParent(prefab.transform);
        prefab.AddComponent<CEnemy>();
        var go = new GameObject("spawner") {transform = {position = new Vector3(10f, 0f)}};
        // The spawner object stays inactive while its fields are filled. Under Unity's rules its
        // Awake and OnEnable then run only after the graph, prefab, limit and cooldown are in
        // place.
        go.SetActive(false);
        var spawner = go.AddComponent<EnemySpawnPoint>();
        spawner.MovingGraph = graph;
        spawner.EnemyPrefab = prefab;
        spawner.MaxConcurrentEnemies = max;
        spawner.SpawnCooldown = cooldown;
        go.SetActive(true);
        return spawner;
    }

    private static T Tower<T>(float x) where T : Component
    {
        var go = new GameObject("tower", typeof(MouseEvents), typeof(Animator)) {transform = {position = new Vector3(x, 0f)}};
        // The tower object is created inactive so callers can set damage, reload or enemy flags
        // before the component wakes; callers activate it themselves.
        go.SetActive(false);
        new GameObject("radar_image", typeof(SpriteRenderer)).transform.SetParent(go.transform, false);
        // The lookup passes true because the tower object is still inactive and would otherwise be
        // skipped.
        go.GetComponentInChildren<SpriteRenderer>(true).sprite = Wood;
        new GameObject("bullet").transform.SetParent(go.transform, false);
        return go.AddComponent<T>();
    }

    private static BaseHero Hero(float x)
    {
        // A worker typed as hero, given a FightingWeapon so the fight tests have something to
        // fight with.
        var hero = Worker<BaseHero>(new Vector3(x, 0f), E_PEOPLE_TYPE.E_HERO);
        hero.gameObject.AddComponent<FightingWeapon>();
        return hero;
    }

    /// <summary>
    /// Progress of the hero skeleton-kill award, read through the game controller's awards
    /// controller.
    /// </summary>
    private static int Kills => GameController.Instance.GetAwardsController().GetProgress(AwardCollectableType.KILL_X_SKELETONS_HERO);

    [Fact]
    public void E1_spawns_up_to_max_spaced_by_cooldown_and_reuses_pooled_enemies()
    {
        Level(6);
        Spawner(2, 3f, 5, 3);
        // With cooldown 3, the first enemy is there by 0.5 s. The second is still missing at 2.5 s
        // but present by 3.5 s, and at 9.5 s the count is still capped at the max of 2.
        Play(0.5f);
        Assert.Single(Enemies);
        Play(2f);
        Assert.Single(Enemies);
        Play(1f);
        Assert.Equal(2, Enemies.Count);
        Play(6f);
        Assert.Equal(2, Enemies.Count);

        var first = (CEnemy) Enemies[0];
        // After lethal damage the enemy's object is inactive 1.5 s later and active again 3 s
        // after that. Only two CEnemy objects exist, counting inactive ones, so the same object
        // came back rather than a new one.
        first.DealDamage(100f);
        Play(1.5f);
        Assert.False(first.gameObject.activeSelf);
        Play(3f);
        Assert.True(first.gameObject.activeSelf);
        Assert.Equal(2, Object.FindObjectsOfType<CEnemy>(true).Length);
    }

    [Fact]
    public void E1_a_trigger_and_the_target_weather_start_the_spawner_the_weather_end_sends_enemies_back()
    {
        var level = Level(6);
        var weathers = Get<List<WeatherData>>(level.WeatherController, "_weathers");
        // Two five-second weathers, moon then day, so the checks at about 4, 8 and 12 s of play
        // fall in moon, day and moon again.
        foreach (var type in new[] {WeatherTypes.MOON, WeatherTypes.DAY})
            weathers.Add(new WeatherData {Type = type, WeatherCycleLength = 5, ActivationEvents = new WeatherActivationEvents()});
        var spawner = Spawner(1, 1f, 5, 3);
        spawner.TargetWeather = WeatherTypes.MOON;
        var trigger = spawner.gameObject.AddComponent<GameEventTrigger>();
        Play(2f);
        // Two seconds with the trigger not yet activated leave the spawner idle even though the
        // first weather is already moon.
        Assert.Empty(Enemies);

        trigger.Activate();
        Play(2f);
        var enemy = (CEnemy) Enemies[0];
        Assert.Equal(typeof(EnemyPatrolState), StateOf(enemy.CharacterController));
        Play(4f);
        // By about 8 s day has begun: the enemy is deactivated and dropped from the active list,
        // and it reappears once moon comes round again.
        Assert.False(enemy.gameObject.activeSelf);
        Assert.Empty(Enemies);
        Play(4f);
        Assert.True(enemy.gameObject.activeSelf);
    }

    [Fact]
    public void E1_the_level_limit_stops_spawning_summoned_enemies_come_on_top_and_are_not_pooled()
    {
        Level(6);
        var spawner = Spawner(1, 1f, 5, 3);
        // With a level limit of 2, four rounds of spawn-and-kill still count only two spawns.
        spawner.EnemiesLevelLimit = 2;
        var spawned = 0;
        spawner.OnEnemySpawned.AddListener(e => spawned++);
        for (var i = 0; i < 4; i++)
        {
            Play(1.5f);
            foreach (var e in Enemies) e.DealDamage(100f);
        }

        Play(3f);
        Assert.Equal(2, spawned);
        Assert.Empty(Enemies);

        // Summon brings an enemy in although the level limit is already used up.
        spawner.Summon(spawner.EnemyPrefab, 1);
        Play(0.5f);
        var summoned = (CEnemy) Enemies[0];
        Assert.True(summoned.IsSummoned);
        summoned.DealDamage(100f);
        Play(1.5f);
        // Unity's == treats a destroyed object as null, so this checks that the summoned enemy was
        // destroyed rather than kept for reuse.
        Assert.True(summoned == null);

        var portal = Spawner(1, 1f, 5, 3);
        // This second spawner has SpawnAnimator set and spawns through AnimationCallback. Two
        // starts and one callback give a single enemy, and a callback after StopSpawnJob adds
        // none.
        portal.SpawnAnimator = portal.gameObject.AddComponent<Animator>();
        var callback = portal.gameObject.AddComponent<AnimationCallback>();
        portal.StartSpawnJob();
        portal.StartSpawnJob();
        Play(0.5f);
        callback.Callback();
        Assert.Single(Enemies);
        portal.StopSpawnJob();
        callback.Callback();
        Assert.Single(Enemies);
    }

    [Fact]
    public void E2_enemies_visit_their_patrol_points_in_order_and_restart_at_zero_on_danger()
    {
        Level(6);
        // Patrol indices 4, 2, 0 become x 8, 4, 0. With two enemies, each point is reached twice
        // in a row, so the visits list fills in pairs.
        var spawner = Spawner(2, 1f, 4, 2, 0);
        var visits = new List<float>();
        spawner.OnEnemySpawned.AddListener(e =>
            e.CharacterController.onTargetReached.AddListener(() => visits.Add(e.CharacterController.transform.position.x)));
        Play(11.5f);
        // At 11.5 s a dangerous bear appears near x 2. The enemies head back to point zero (x 8)
        // instead of going on to x 0, which gives the final 8, 8 after 4, 4.
        MakeObject("bear", new Vector3(2f, 0f), State("bear", 1f)).DangerWeight = 1;
        Play(4f);

        Assert.Equal(new[] {8f, 8f, 4f, 4f, 0f, 0f, 8f, 8f, 4f, 4f, 8f, 8f}, visits);
    }

    [Fact]
    public void E2_an_enemy_placed_in_the_level_patrols_its_own_graph()
    {
        Level(6);
        var go = new GameObject("skeleton", typeof(Animator), typeof(Graph)) {transform = {position = new Vector3(6f, 0f)}};
        // Graph points are offsets from the enemy's x of 6. So -6 and 4 mean x 0 and x 10, as the
        // checks after 3 s and 8 s show.
        go.GetComponent<Graph>().Points.Add(new GraphPoint {Point = new Vector3(-6f, 0f)});
        go.GetComponent<Graph>().Points.Add(new GraphPoint {Point = new Vector3(4f, 0f)});
        var enemy = go.AddComponent<CEnemy>();
        Play(3f);
        Assert.Equal(0f, enemy.transform.position.x);
        Play(5f);
        Assert.Equal(10f, enemy.transform.position.x);
        Assert.Contains(enemy, Enemies);

        var bear = MakeObject("bear", new Vector3(8f, 0f), State("bear", 1f));
        bear.DangerWeight = 1;
        // Play runs on a background thread with a ten-second join, so a patrol loop that never
        // yields a frame fails the test instead of hanging it. IsBackground lets the process still
        // exit if that thread is stuck.
        var patrol = new System.Threading.Thread(() => Play(2f)) {IsBackground = true};
        patrol.Start();
        Assert.True(patrol.Join(10000), "the patrol spins without a frame");
        // With danger at x 8 the enemy stays put at x 10; once DangerWeight drops to 0 it walks
        // back to x 0.
        Assert.Equal(10f, enemy.transform.position.x);
        bear.DangerWeight = 0;
        Play(5f);
        Assert.Equal(0f, enemy.transform.position.x);
    }

    [Fact]
    public void E3_the_spell_freezes_every_enemy_out_of_the_list_then_they_patrol_again()
    {
        Level(6);
        Spawner(2, 1f, 4, 2);
        // The spell sits on an altar object whose single state, cast_duration, lasts 3 s.
        var spell = MakeObject("altar", Vector3.zero, State("cast_duration", 3f)).gameObject.AddComponent<FreezeEnemiesSpell>();
        Play(3f);
        var enemies = Enemies;
        var position = enemies[0].CharacterController.transform.position;

        spell.Activate();
        // Frozen enemies leave the active list but keep their place. The list captured before the
        // cast is what the following checks walk.
        Play(2.5f);
        Assert.Empty(Enemies);
        Assert.All(enemies, e => Assert.Equal(typeof(EnemyFrozenState), StateOf(e.CharacterController)));
        Assert.Equal(position, enemies[0].CharacterController.transform.position);
        // By 4.1 s after the cast, past the 3 s cast_duration, both enemies are back in the list
        // and patrolling.
        Play(1.6f);
        Assert.Equal(2, Enemies.Count);
        Assert.All(enemies, e => Assert.Equal(typeof(EnemyPatrolState), StateOf(e.CharacterController)));
    }

    [Fact]
    public void E4_an_enemy_fought_and_dealt_damage_to_zero_dies_with_its_award_and_goes_back_to_the_pool()
    {
        Level(6);
        Spawner(2, 1f, 4, 2);
        Play(3f);
        var enemy = (CEnemy) Enemies[0];
        var other = Enemies[1];
        // A distinct award type on this one enemy makes the progress check below show that its
        // death paid that award.
        enemy.Config.CollectableAward = AwardCollectableType.ESCORT_X_CARAVANS;
        var defeated = new List<IEnemy>();
        enemy.OnDefeated.AddListener(defeated.Add);
        // Both the enemy's own OnDefeated and the level's OnEnemyDefeated write into one list, so
        // the expected [enemy, enemy] means each fired exactly once.
        CLevelController.Instance.OnEnemyDefeated.AddListener(defeated.Add);

        enemy.FightWith(new GameObject("hero").AddComponent<CharacterController>());
        // 4 damage leaves the enemy in its fight state; the further 6, 10 in total, defeats it
        // within the next 0.1 s.
        enemy.DealDamage(4f);
        Assert.Equal(typeof(EnemyFightState), StateOf(enemy.CharacterController));
        enemy.DealDamage(6f);
        Play(0.1f);

        Assert.Equal(new[] {enemy, enemy}, defeated);
        Assert.Equal(new[] {other}, Enemies);
        Assert.Equal(1, GameController.Instance.GetAwardsController().GetProgress(AwardCollectableType.ESCORT_X_CARAVANS));
        // The object is deactivated only later, within a second of the defeat.
        Play(1f);
        Assert.False(enemy.gameObject.activeSelf);
    }

    [Fact]
    public void E5_kill_all_kills_every_active_enemy()
    {
        Level(6);
        Spawner(2, 1f, 4, 2);
        Play(3f);
        var enemies = Enemies;

        new GameObject("spell").AddComponent<KillAllSpell>().Activate();
        // 1.1 s after the spell, every enemy captured before it is inactive.
        Play(1.1f);

        Assert.All(enemies, e => Assert.False(e.CharacterController.gameObject.activeSelf));
    }

    [Fact]
    public void E6_a_tower_hits_an_enemy_in_its_radius_each_reload_shows_its_radar_on_hover_and_upgrades()
    {
        Level(6);
        Spawner(2, 1f, 4, 2);
        // The tower stands at x 6 between the patrol points x 8 and x 4. With 4 damage per 2 s
        // reload, the first enemy reads 6 hp at 2 s, 2 at 4.1 s and 0 after the next reload.
        var tower = Tower<TowerWeapon>(6f);
        tower.BaseDmg = 4f;
        tower.ReloadTime = 2f;
        tower.gameObject.SetActive(true);
        var radar = tower.transform.Find("radar_image").gameObject;
        Play(2f);
        var first = Enemies[0];
        Assert.Equal(6f, first.CurrentHp);
        Play(2.1f);
        Assert.Equal(2f, first.CurrentHp);

        // Upgrade(4) rescales the radar child, which is expected to reach an x scale of 5.5.
        tower.Upgrade(4f);
        Assert.Equal(5.5f, radar.transform.localScale.x, 3);
        Play(2.1f);
        Assert.Equal(0f, first.CurrentHp);
        Play(2.1f);
        // The enemy now first in the list has been hit as well and reads 2 hp.
        Assert.Equal(2f, Enemies[0].CurrentHp);

        // Hovering the tower shows its radar image.
        tower.gameObject.SendMessage("OnMouseEnter");
        Assert.True(radar.activeSelf);
    }

    [Fact]
    public void E6_enemy_towers_and_shooting_characters_scare_workers_in_their_radius()
    {
        Level(6);
        var tower = Tower<TowerWeapon>(8f);
        // An enemy tower at x 8 and a shooter whose interactable is a camp at x 4; the worker
        // placed on each is expected to be scared within 2 s.
        tower.IsEnemyTower = true;
        tower.gameObject.SetActive(true);
        var shooter = Tower<ShootingCharacter>(4f);
        shooter.InteractableObject = MakeObject("camp", new Vector3(4f, 0f));
        shooter.gameObject.SetActive(true);
        var nearTower = Worker<Worker>(new Vector3(8f, 0f));
        var nearShooter = Worker<Worker>(new Vector3(4f, 0f));
        Play(2f);

        Assert.Equal(typeof(ScaredState), StateOf(nearTower.CharacterController));
        Assert.Equal(typeof(ScaredState), StateOf(nearShooter.CharacterController));
    }

    [Fact]
    public void E7_attack_up_scales_the_weapon_damage_while_active()
    {
        // No level is booted here. The weapon's damage reads 10 while the spell with modifier 2 is
        // active and 5 once the spell's object is disabled.
        var spell = new GameObject("spell").AddComponent<AttackUpSpell>();
        spell.DamageModifier = 2f;
        var weapon = new GameObject("hero").AddComponent<FightingWeapon>();

        spell.Activate();
        Assert.Equal(10f, weapon.GetDamage());
        spell.gameObject.SetActive(false);
        Assert.Equal(5f, weapon.GetDamage());
    }

    [Fact]
    public void W4_a_clicked_enemy_is_followed_and_fought_by_the_hero_or_the_dog_until_it_dies()
    {
        Level(6);
        // Patrol points x 10 and x 8 with a limit of 2; the hero and the dog both start at x 0.
        Spawner(2, 1f, 5, 4).EnemiesLevelLimit = 2;
        var hero = Hero(0f);
        var dog = Worker<Worker>(Vector3.zero, E_PEOPLE_TYPE.E_DOG);
        dog.gameObject.AddComponent<FightingWeapon>();
        Play(3f);
        var enemies = Enemies;
        // The second enemy is opened to the dog before both enemies are clicked.
        enemies[1].Config.CanBeTargetedBy = E_PEOPLE_TYPE.E_DOG;

        Click((CEnemy) enemies[0]);
        Click((CEnemy) enemies[1]);
        Play(3f);
        Assert.Equal(typeof(FightingState), StateOf(hero.CharacterController));
        Assert.Equal(typeof(EnemyFightState), StateOf(enemies[0].CharacterController));
        Play(3f);

        Assert.All(enemies, e => Assert.False(e.CharacterController.gameObject.activeSelf));
        Assert.Equal(typeof(IdleState), StateOf(hero.CharacterController));
        Assert.Equal(typeof(IdleState), StateOf(dog.CharacterController));
        // Both enemies end inactive, yet the hero skeleton-kill award reads 1.
        Assert.Equal(1, Kills);
    }

    [Fact]
    public void W4_an_idle_hero_fights_an_enemy_it_meets_but_not_an_immune_one()
    {
        Level(6);
        // Patrol points x 10 and x 6, with the idle hero at x 8 on the route.
        Spawner(2, 1f, 5, 3).EnemiesLevelLimit = 2;
        var hero = Hero(8f);
        Play(2.5f);
        var immune = Enemies[1];
        // Made immune at 2.5 s, the second enemy is still listed after 10 more seconds with 10 hp.
        // The first enemy is the single recorded kill.
        immune.Config.IsImmuneToDamage = true;
        Play(10f);

        Assert.Equal(1, Kills);
        Assert.Equal(new[] {immune}, Enemies);
        Assert.Equal(10f, immune.CurrentHp);
        Assert.Equal(typeof(IdleState), StateOf(hero.CharacterController));
    }
}
