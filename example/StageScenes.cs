/*
 * Builds the stage scenes in code. A track scene lays out the map, and the UI scene wires the
 * game's managers to prefab templates and panels. Both builders start from an inactive Build.Root
 * and call SetActive(true) only at the end, so every field is in place before the scene's
 * components wake. Fields that need particular objects (prefabs, lists, containers, wired buttons)
 * are set first. Build.Fill then creates children only for fields still unset. Build.Under and
 * SetParent afterwards move those children under the panels that should hide them.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The stages: a scene per track (map, paths, tiles, portals, base, camera) and WorldMap_UIMenu, loaded beside it,
// with the game's managers, pools, prefabs, the tower shop, controls, tutorial and game summary.
public static partial class Scenes
{
    /// <summary>
    /// Both the enemy prefabs' layer and the towers' collisionMask come from this value. The mask 1
    /// &lt;&lt; 8 = 256 has exactly the bit of layer 8, so the two always agree.
    /// </summary>
    const int EnemyLayer = 8;
    /// <summary>
    /// The last point of both paths and the position of the base, so every path ends inside the
    /// base's trigger.
    /// </summary>
    static readonly Vector3 basePosition = new Vector3(0, 0, -12);
    /// <summary>
    /// Two paths mirrored on x, each running from a portal at index 0 to the base. For p = 0,
    /// Portal_0 sits at (-12, 0, 8) with portalID 0.
    /// </summary>
    static readonly Vector3[][] paths =
    {
        new[] { new Vector3(-12, 0, 8), new Vector3(-4, 0, 0), basePosition },
        new[] { new Vector3(12, 0, 8), new Vector3(4, 0, 0), basePosition },
    };
    /// <summary>
    /// Four build spots, named Tile_1 to Tile_4 (one-based) in this order.
    /// </summary>
    static readonly Vector3[] tiles = { new Vector3(-3, 0, 0), new Vector3(3, 0, 0), new Vector3(-8, 0, -6), new Vector3(8, 0, -6) };

    static void RegisterStages()
    {
        // The foreach variable is a fresh variable on each pass, so each registered lambda builds
        // its own track rather than the last one.
        foreach (Type_Stage track in new[] { Type_Stage.WorldMap_ID_1_Track_01, Type_Stage.WorldMap_ID_1_Track_02, Type_Stage.WorldMap_ID_1_Track_03 })
            SceneManager.Register(track.ToString(), () => Track(track));
        SceneManager.Register(Type_Stage.WorldMap_UIMenu.ToString(), StageUI);
    }

    /// <summary>
    /// The position is local, relative to parent, because Build.Obj attaches children with
    /// worldPositionStays false.
    /// </summary>
    static GameObject At(string name, Transform parent, Vector3 position)
    {
        GameObject go = Build.Obj(name, parent);
        go.transform.localPosition = position;
        return go;
    }

    static void Track(Type_Stage track)
    {
        GameObject root = Build.Root(track.ToString());
        GameObject map = Build.Obj("Map", root.transform);
        map.tag = TagKey.Map;

        // The point holders are assigned before any points are added, so the path loop below can
        // attach its points to them.
        var waypoints = Build.Add<Waypoints>(Build.Obj("Waypoints", map.transform));
        waypoints.holderFlyPoints = Build.Obj("FlyPoints", waypoints.transform).transform;
        waypoints.holderGroundPoints = Build.Obj("GroundPoints", waypoints.transform).transform;
        var animationPath = Build.Add<AnimationPath>(Build.Obj("AnimationPath", map.transform));
        animationPath.mainContainer = Build.Obj("AnimationPath.paths", animationPath.transform).transform;
        // For path 0 this makes Point_0_0..Point_0_2 under GroundPoints/Path_0, matching sprite
        // arrows under AnimationPath.paths/Arrows_0, and Portal_0 at the path's first point.
        for (int p = 0; p < paths.Length; p++)
        {
            Transform path = Build.Obj("Path_" + p, waypoints.holderGroundPoints).transform;
            Transform arrows = Build.Obj("Arrows_" + p, animationPath.mainContainer).transform;
            for (int i = 0; i < paths[p].Length; i++)
            {
                At("Point_" + p + "_" + i, path, paths[p][i]);
                At("Arrow_" + p + "_" + i, arrows, paths[p][i]).AddComponent<SpriteRenderer>();
            }
            At("Portal_" + p, map.transform, paths[p][0]).AddComponent<PortalInformation>().portalID = p;
        }

        for (int i = 0; i < tiles.Length; i++)
        {
            GameObject tile = At("Tile_" + (i + 1), map.transform, tiles[i]);
            tile.tag = TagKey.Tile;
            tile.AddComponent<MeshRenderer>();
            tile.AddComponent<BoxCollider>();
            // Generate runs while the root is still inactive, before any component of the scene
            // has woken.
            tile.AddComponent<TileNode>().Generate();
        }

        GameObject baseToDefend = At("Base", map.transform, basePosition);
        baseToDefend.AddComponent<BaseToDefend>();
        var trigger = baseToDefend.AddComponent<BoxCollider>();
        // A 2×2×2 trigger box centred on the base.
        trigger.isTrigger = true;
        trigger.boxSize = new Vector3(2, 2, 2);

        // The rig sits at (0, 20, -22) and turns to face the origin, midway between the two tiles
        // nearest the centre.
        GameObject cameraController = At("CameraController", root.transform, new Vector3(0, 20, -22));
        cameraController.transform.LookAt(Vector3.zero);
        cameraController.AddComponent<CameraControlClass>();
        GameObject mainCamera = Build.Obj("Main Camera", cameraController.transform);
        // Camera.main finds the camera through this tag.
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();

        root.SetActive(true);
    }

    static void StageUI()
    {
        GameObject root = Build.Root(Type_Stage.WorldMap_UIMenu.ToString());
        Transform prefabs = Build.Obj("Prefabs", root.transform).transform;
        // The templates stay inactive in the hierarchy. Host.Find therefore prefers the live
        // copies, and Host.Show lists none of the templates.
        prefabs.gameObject.SetActive(false);

        GameObject gameManager = Build.Obj("GameManager", root.transform);
        Build.Add<ManagerLoadDataUsedInGame>(gameManager);
        // Fill puts every generated object of timeAnimation directly under GameManager. The two
        // loops below move each countdown text under its own container, so the texts hide along
        // with it.
        var manager = Build.Script<Manager>(gameManager);
        Manager.TimeAnimation countdown = manager.timeAnimation;
        foreach (TextMeshProUGUI text in new[] { countdown.textRound, countdown.textTimeRound })
            text.transform.SetParent(countdown.RoundContainer.transform, false);
        foreach (TextMeshProUGUI text in new[] { countdown.textStartGame, countdown.textTimeStartGame })
            text.transform.SetParent(countdown.RoundStartGame.transform, false);
        manager.timeAnimation.textTimeStartGame.color = Color.white;
        manager.timeAnimation.textStartGame.text = "GET READY";
        manager.timeAnimation.textRound.text = "NEXT ROUND";
        Build.Add<SpawnEnemys>(gameManager);
        var spawnTower = Build.Add<SpawnTower>(gameManager);
        var poolEnemies = Build.Add<PoolManagerEnemies>(gameManager);
        // Fill leaves lists alone, so the pools' prefab lists are built here.
        poolEnemies.EnemiesPrefab = new List<GameObject> { EnemyPrefab(Type_Enemy.Dwarf_Spider, prefabs), EnemyPrefab(Type_Enemy.Dwarf_Golem, prefabs) };
        Build.Add<PoolManager>(gameManager);
        var poolParticles = Build.Add<PoolParticleManager>(gameManager);
        // Fill skips fields whose names start with "prefab", so each prefab field has to be set by
        // hand like this one.
        poolParticles.prefabExplosion = Impact("Explosion", prefabs);
        spawnTower.listPrefabTowers = new List<GameObject>();
        // Steps through the enum by ++, so every value declared from Sharp_Tower to Ice_Tower gets
        // a prefab, in declaration order.
        for (Type_Tower tower = Type_Tower.Sharp_Tower; tower <= Type_Tower.Ice_Tower; tower++)
            spawnTower.listPrefabTowers.Add(TowerPrefab(tower, prefabs));

        BuildTimeManager(root.transform);

        var portals = Build.Script<UIPortalPositionAnim>(Build.Obj("UIPortalPositionAnim", root.transform));
        // The sprite name is what Host.Show prints in brackets, here [Portal].
        portals.prefabPortalImg = Build.Image("PortalImage", prefabs, "Portal").gameObject;

        var lostLive = Build.Script<PoolLostLive>(Build.Obj("PoolLostLive", root.transform));
        lostLive.prefab = Build.Obj("LostLive", prefabs);
        Build.Text("LostLive.text", lostLive.prefab.transform, "-1");
        // The chained assignment leaves lostAnimation holding the Animation that UILostLive.anim
        // now refers to.
        var lostAnimation = Build.Add<UILostLive>(lostLive.prefab).anim = lostLive.prefab.AddComponent<Animation>();
        lostAnimation.clips.Add(new AnimationClip { name = "LostLive", length = 1f });

        BuildTowerShop(root.transform, prefabs);
        var banner = Build.Script<BannerManager>(Build.Obj("BannerManager", root.transform));
        // The banner objects were created by Script; the texts are added under them so they show
        // only while a banner is active.
        Build.Text("BannerManager.gameOver.text", banner.bannerGameOver.transform, "GAME OVER");
        Build.Text("BannerManager.playerWins.text", banner.bannerPlayerWins.transform, "YOU WIN");
        BuildTutorialGame(root.transform);
        BuildGameResumen(root.transform);
        var rate = Build.Script<RateOnStore>(Build.Obj("RateOnStore", root.transform));
        // containerMenu is one of Build's holder fields, so the rest of RateOnStore's generated
        // objects already sit under it, and the text joins them.
        Build.Text("RateOnStore.text", rate.containerMenu.transform, "Enjoying TD Awaken? Rate us!");

        root.SetActive(true);
    }

    static GameObject EnemyPrefab(Type_Enemy enemyID, Transform prefabs)
    {
        GameObject go = Build.Obj(enemyID.ToString(), prefabs);
        go.layer = EnemyLayer;
        go.tag = TagKey.Enemy;
        Build.Add<Enemy>(go).enemyID = enemyID;
        Build.Add<Animator>(go);
        Build.Add<GroundEnemy>(go);
        Build.Add<BoxCollider>(go);
        // The sphere collider with radius 1 becomes EnemyDefense's shield. The box collider stays
        // a separate collider on the same object.
        var shield = Build.Add<SphereCollider>(go);
        shield.radius = 1f;
        Build.Add<EnemyHealth>(go);
        Build.Add<EnemyDefense>(go).shield = shield;
        Build.Add<FrezzeEnemy>(go);
        Build.Add<DestroyEnemy>(go);
        // Script fills UIEnemyController's fields with children of the enemy itself, so every
        // pooled copy carries its own UI.
        Build.Script<UIEnemyController>(go);
        return go;
    }

    static GameObject Impact(string name, Transform prefabs)
    {
        GameObject go = Build.Obj(name, prefabs);
        Build.Add<ParticleEmision>(go).particle = go.AddComponent<ParticleSystem>();
        return go;
    }

    static GameObject TowerPrefab(Type_Tower towerID, Transform prefabs)
    {
        string name = towerID.ToString();
        GameObject go = Build.Obj(name, prefabs);
        go.tag = TagKey.Tower;
        var tower = Build.Add<Tower>(go);
        tower.towerID = towerID;
        tower.collisionMask = 1 << EnemyLayer;
        tower.numOfBulletPrefab = 3;
        var levels = Build.Add<UITowerLvUpgrade>(go);
        levels.containerLv = Build.Obj(name + ".levels", go.transform).transform;
        // Two level slots, each holding an image with the LevelMark sprite.
        for (int i = 1; i <= 2; i++)
            Build.Image(name + ".level" + i, Build.Obj(name + ".levelSlot" + i, levels.containerLv).transform, "LevelMark");
        go.AddComponent<Tower_Config>();
        // Fill is called again for each UI part of the tower found on go. The parts share the
        // tower's name as prefix and are filled under the prefab.
        Build.Fill(tower, name, go.transform);
        foreach (Component part in new Component[] { go.GetComponent<UITowerUpgradeAnimation>(), go.GetComponent<UITowerController>(), go.GetComponent<BuildBarAnimation>() })
            Build.Fill(part, name, go.transform);

        Shoot shoot;
        // The ice tower gets only Shoot_Ice: no pivot rig, fire points or bullet.
        if (towerID == Type_Tower.Ice_Tower)
            shoot = Build.Add<Shoot_Ice>(go);
        else
        {
            // Laser is the fallback, so any tower value not tested above gets a laser.
            ShootPivotPoint pivot = towerID == Type_Tower.Sharp_Tower ? Build.Add<Shoot_Sharp>(go)
                : towerID == Type_Tower.Missile_Tower ? Build.Add<Shoot_Missile>(go)
                : towerID == Type_Tower.Plasma_Tower ? Build.Add<Shoot_Plasma>(go)
                : towerID == Type_Tower.Sonic_Tower ? Build.Add<Shoot_Sonic>(go)
                : (ShootPivotPoint)Build.Add<Shoot_Laser>(go);
            // PivotY is lifted one unit. PivotX and offsetPivot turn with it, and aimPan is its
            // sibling at the same height.
            Transform pivotY = At(name + ".PivotY", go.transform, new Vector3(0, 1, 0)).transform;
            Transform pivotX = Build.Obj(name + ".PivotX", pivotY).transform;
            Transform offset = Build.Obj(name + ".offsetPivot", pivotY).transform;
            pivot.pivotManager = new Shoot.PivotManager { aimPan = At(name + ".aimPan", go.transform, new Vector3(0, 1, 0)).transform, PivotY = pivotY, PivotX = pivotX, offsetPivot = offset };
            pivot.firePointGroup = new FirePointGroup { points = new List<FirePoint>() };
            // Missile towers get two fire points, the second 0.3 to the side: (0, 0, 1) and (0.3,
            // 0, 1) in PivotX's space. Every other tower gets one.
            for (int i = 0; i < (pivot is Shoot_Missile ? 2 : 1); i++)
                pivot.firePointGroup.points.Add(new FirePoint { point = At(name + ".firePoint" + i, pivotX, new Vector3(0.3f * i, 0, 1)).transform });
            // Lasers use beam templates instead of bullets and no impact particle.
            if (pivot is Shoot_Laser laser)
            {
                laser.prefab_Beam = Build.Obj("Beam", prefabs);
                laser.prefab_Beam.AddComponent<LineRenderer>();
                laser.prefab_BeamStart = Build.Obj("BeamStart", prefabs);
                laser.prefab_BeamStart.AddComponent<AudioSource>();
                laser.prefab_BeamEnd = Build.Obj("BeamEnd", prefabs);
                pivot.typeParticleImpact = Type_Particle.NA;
            }
            else
            {
                // Each other tower gets its own bullet template and impact template, and its
                // impact type is set to Explosion.
                pivot.bulletPrefab = Build.Obj(name + ".Bullet", prefabs);
                Build.Add<Type_Bullet>(pivot.bulletPrefab);
                pivot.bulletPrefabImpact = Impact(name + ".Impact", prefabs);
                pivot.typeParticleImpact = Type_Particle.Explosion;
            }
            if (pivot is Shoot_Sharp sharp)
            {
                // Two flashing muzzle meshes under one container, which is the only entry in
                // listContainers.
                Transform blinks = Build.Obj(name + ".muzzle", pivotX).transform;
                for (int i = 1; i <= 2; i++)
                    Build.Add<Blink>(Build.Obj(name + ".flash" + i, blinks)).gameObject.AddComponent<MeshRenderer>();
                sharp.listContainers = new List<Transform> { blinks };
            }
            shoot = pivot;
        }
        // Fill runs last, so the pivot, fire points and prefabs set above stay and only the
        // remaining gaps are filled.
        Build.Fill(shoot, name, go.transform);
        return go;
    }

    static void BuildTimeManager(Transform root)
    {
        GameObject go = Build.Obj("TimeManager", root);
        var time = Build.Add<TimeManager>(go);
        time.containerTools = Build.Obj("TimeManager.containerTools", go.transform);
        Transform tools = time.containerTools.transform;
        time.btnContinue = Build.Button("TimeManager.btnContinue", tools);
        // Each confirmation group is stored through reflection under its name, so the string must
        // match a public field name of TimeManager.
        foreach (string group in new[] { "btnHome", "btnRestart" })
        {
            var confirmation = new TimeManager.ButtonConfirmationGroup { btn = Build.Button("TimeManager." + group, tools) };
            confirmation.container = Build.Obj("TimeManager." + group + ".container", tools);
            Build.Text("TimeManager." + group + ".question", confirmation.container.transform, "Are you sure?");
            typeof(TimeManager).GetField(group).SetValue(time, confirmation);
        }
        time.imgForward = new Sprite { name = "Forward" };
        time.imgFastForward = new Sprite { name = "FastForward" };
        Build.Fill(time, "TimeManager", go.transform);
        // currentImgForward exists only after Fill, so the starting sprite is set afterwards and
        // Show reports [Forward].
        time.currentImgForward.sprite = time.imgForward;
        // This button isn't a field. It is wired to btn_Forward directly, and made after Fill so
        // Fill can't create a second one.
        Build.Button("TimeManager.btnForward", go.transform, time.btn_Forward);
    }

    static void BuildTowerShop(Transform root, Transform prefabs)
    {
        GameObject go = Build.Obj("ShopTowerManager", root);
        var shop = Build.Add<ShopTowerManager>(go);
        shop.prefabTileButton = Build.Button("TileButton", prefabs).gameObject;
        shop.containerBuild = Build.Obj("ShopTowerManager.containerBuild", go.transform);
        shop.containerBuild.AddComponent<AddEventTrigger>().IsLockedArea = true;
        shop.containerConfirm = Build.Obj("ShopTowerManager.containerConfirm", shop.containerBuild.transform);
        shop.btnConfirm = Build.Button("ShopTowerManager.btnConfirm", shop.containerConfirm.transform);
        shop.btnCancel = Build.Button("ShopTowerManager.btnCancel", shop.containerConfirm.transform);
        for (Type_Tower tower = Type_Tower.Sharp_Tower; tower <= Type_Tower.Ice_Tower; tower++)
        {
            Button button = Build.Button("ShopTowerManager." + tower, shop.containerBuild.transform);
            // Each tower button carries a cost text as a child, so the text hides together with
            // the button.
            shop.towerButtons.Add(new ShopTowerManager.TowerButton { towerID = tower, btn = button, TMPro_Cost = Build.Text("ShopTowerManager." + tower + ".cost", button.transform) });
        }
        shop.containerTiles = Build.Obj("ShopTowerManager.tiles", go.transform).transform;
        shop.containerTower = Build.Obj("ShopTowerManager.containerTower", go.transform);
        // Everything Fill still creates for the shop goes under containerTower.
        Build.Fill(shop, "ShopTowerManager", shop.containerTower.transform);
    }

    static void BuildTutorialGame(Transform root)
    {
        GameObject go = Build.Obj("TutorialGame", root);
        var tutorial = Build.Add<TutorialGame>(go);
        // Fill runs first so the tutorial's nested step objects exist before their texts are set
        // below.
        Build.Fill(tutorial, "TutorialGame", go.transform);
        TutorialGame.Manager_Tutorial_Game steps = tutorial.managerTutorialGame;
        steps.step_InfoButtons.TMPro_Zoom.text = "Pinch to zoom";
        steps.step_InfoButtons.TMPro_Rotate.text = "Drag to rotate";
        steps.step_InfoButtons.TMPro_TapScreeen.text = "Tap the screen";
        // Alpha 0 makes the tap hint invisible at first.
        steps.step_InfoButtons.TMPro_TapScreeen.color = new Color(1, 1, 1, 0);
        var texts = new (Tutorial.Step_SkipNext step, string text)[]
        {
            (steps.step_InfoButtons, "Use the buttons to pause, speed up and leave the stage."),
            (steps.step_GeneralInformation, "Enemies come through the portals: stop them before they reach your base."),
            (steps.step_ProcessToBuildTower, "Tap a tile, pick a tower and confirm to build it."),
            (steps.step_TypeTowers, "Land towers hit ground enemies, air towers flying ones."),
        };
        // Each step's objects are gathered under the step's own object, which moves under the
        // tutorial container, gets its text and is switched off until the tutorial shows it.
        foreach (var (step, text) in texts)
        {
            Build.Under(step, step.gameObject.transform);
            step.gameObject.transform.SetParent(tutorial.container.transform, false);
            Build.Text("TutorialGame." + step.GetType().Name + ".text", step.gameObject.transform, text);
            step.gameObject.SetActive(false);
        }
    }

    static void BuildGameResumen(Transform root)
    {
        GameObject go = Build.Obj("GameResumen", root);
        var resumen = Build.Add<GameResumen>(go);
        resumen.containerGameResumen = Build.Obj("GameResumen.containerGameResumen", go.transform);
        Transform container = resumen.containerGameResumen.transform;
        // calculateRating is created with its star container. Fill then sees a non-null value,
        // keeps it and fills only the rest.
        resumen.calculateRating = new GameResumen.CalculateRating { starsContainer = Build.Obj("GameResumen.stars", container).transform };
        for (int i = 1; i <= 3; i++)
        {
            // Each of the three stars is nested slot → star → image, with a 0.5 s Star clip on the
            // star object.
            GameObject star = Build.Obj("GameResumen.star" + i, Build.Obj("GameResumen.starSlot" + i, resumen.calculateRating.starsContainer).transform);
            Build.Image("GameResumen.star" + i + ".image", star.transform, "Star");
            star.AddComponent<Animation>().clip = new AnimationClip { name = "Star", length = 0.5f };
        }
        Build.Fill(resumen, "GameResumen", container);
        // The clear and fail scores move under their panels, so each shows only with its own
        // result.
        Build.Under(resumen.scoreManager.scoreStageClear, resumen.PlayerWins.transform);
        Build.Under(resumen.scoreManager.scoreStageFailed, resumen.GameOver.transform);
        Build.Text("GameResumen.PlayerWins.title", resumen.PlayerWins.transform, "STAGE CLEAR");
        Build.Text("GameResumen.GameOver.title", resumen.GameOver.transform, "STAGE FAILED");
        resumen.btnNext.TMPro_Next.text = "NEXT";
        // The Next label moves under its button so it hides along with it.
        resumen.btnNext.TMPro_Next.transform.SetParent(resumen.btnNext.btn.transform, false);
        Build.Text("GameResumen.rewardVideo.text", resumen.rewardVideo.transform, "Watch a video for a reward");
    }
}
