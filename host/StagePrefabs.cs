/*
 * Builds the stage prefabs in code from a resource path, choosing by path prefix first and by
 * exact name second. It covers stages, bare rifle and arm models, the bullet, parachute bonus
 * boxes and HUD popups. A stage gets the controller and board layout its name selects. Boards made
 * here come from the shared Board and Hit helpers, so each scoring surface is a tagged box
 * collider named by its points. A path matching nothing gives null.
 */
using UnityEngine;

// Prefabs a stage instantiates: the stages with their target boards, the player's models and bullet, effects and popups.
public static class StagePrefabs
{
    public static GameObject Build(string path)
    {
        // The last path segment: "Prefabs/UI/BonusPopup" gives "BonusPopup". A path without '/' is
        // used whole, since LastIndexOf gives -1 and the substring starts at 0.
        string name = path.Substring(path.LastIndexOf('/') + 1);
        if (path.StartsWith("Prefabs/StageLevelData/")) return Stage(name);
        if (path.StartsWith("Prefabs/Rifle/") || path.StartsWith("Prefabs/Arm/"))
        {
            GameObject model = new GameObject(name);
            model.AddComponent<Animation>();
            return model;
        }
        if (path.StartsWith("Prefabs/Bullet/")) return Bullet(name);
        // A parachute whose name contains "Cash" becomes a cash box; any other parachute name
        // gives a gold box.
        if (path.StartsWith("Prefabs/Target/Parachute")) return BonusBox(name, name.Contains("Cash"));
        switch (path)
        {
            case "Prefabs/UI/ScorePointPopup":
            case "Prefabs/UI/ShootOffPointPopup":
                // The labels are made in this order, so "ScoreLabel" already exists when Popup
                // looks it up as the parent of ScoreLabelBG.
                return Popup(name, "ScoreLabel", "ScoreLabel/ScoreLabelBG");
            case "Prefabs/UI/BonusPopup":
                GameObject bonus = Popup(name, "ValueLabel", "ValueLabelBG");
                Wiring.AddChild<UISprite>(bonus, "Icon");
                return bonus;
            case "Prefabs/UI/MissShotPopup":
            case "Prefabs/UI/HeadShotPopup":
            case "Prefabs/UI/ShootOffNoticePopup":
                return Popup(name);
        }
        return null;
    }

    // A stage: meter signs with the end wall behind, the boards its kind of play needs, the tutorial marker.
    static GameObject Stage(string name)
    {
        GameObject stage = new GameObject(name);
        // The second time race steps to its next target at each reload.
        StageControllerBase controller = name.StartsWith("SingleMode_2") ? stage.AddComponent<TargetPointInTimeStageController>() : stage.AddComponent<StageControllerBase>();
        GameObject meters = Wiring.Child(stage, "MeterSign");
        // Makes four signs, named "15", "20", "25" and "30", each at x -4 and at its own distance
        // along z. The end wall then stands behind them at z 40, 80 wide and 40 high.
        for (int d = 15; d <= 30; d += 5)
        {
            GameObject sign = Wiring.Child(meters, d.ToString());
            sign.AddComponent<MeshRenderer>();
            sign.transform.localPosition = new Vector3(-4f, 0f, d);
        }
        GameObject wall = Wiring.Child(meters, "End Wall");
        wall.AddComponent<BoxCollider>();
        wall.transform.localPosition = new Vector3(0f, 0f, 40f);
        wall.transform.localScale = new Vector3(80f, 40f, 1f);
        Wiring.Child(stage, "TutorialPointSphere").transform.localPosition = new Vector3(0f, 0f, 14.8f);

        // This test must come before the plain SingleMode one, since a "SingleMode_2" name also
        // starts with "SingleMode". The controller choice above makes the same test.
        if (name.StartsWith("SingleMode_2"))
        {
            controller.stageTarget_Group = new TargetBoardBase[3];
            for (int i = 0; i < 3; i++)
                controller.stageTarget_Group[i] = Board(stage, "StepTarget" + i, new Vector3(i * 2f - 2f, 0f, 15f + 5f * i)).GetComponent<TargetBoardBase>();
        }
        else if (name.StartsWith("SingleMode"))
        {
            controller.isRandomStage = true;
            controller.randomFixTargetResources = new GameObject[0];
            // A null parent makes this board a root object at the origin, outside the stage. It is
            // stored only in the controller's randomTargetResource.
            controller.randomTargetResource = Board(null, "RandomTarget", Vector3.zero);
            controller.minDist = 15f;
            controller.maxDist = 25f;
            controller.randomMaxCount = 3;
        }
        else if (name == "Stage_Mini")
        {
            controller.isRandomStage = true;
            // The mini stage's three pop-up boards are built in place, side by side at x -2, 0 and
            // 2, and given as fixed resources. No random template is set for this stage.
            controller.randomFixTargetResources = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                GameObject board = Board(stage, "PopUpTarget" + i, new Vector3(i * 2f - 2f, 0f, 15f));
                board.AddComponent<Animator>();
                controller.randomFixTargetResources[i] = board;
            }
        }
        else if (name.StartsWith("Stage_Multi") || name == "Stage_Offline_Battle")
        {
            BattlePrefabs.Boards(stage, name);
        }
        else
        {
            // Stage_2 puts its single board at z 20, Stage_3 at 25 and any other name at 15.
            float z = name == "Stage_2" ? 20f : name == "Stage_3" ? 25f : 15f;
            controller.stageTarget_Group = new[] { Board(stage, "NormalCircleTarget", new Vector3(0f, 0f, z)).GetComponent<TargetBoardBase>() };
            if (name == "Stage_3")
            {
                // A board sliding along a path, and a group of small boards that come back once all are down.
                GameObject mover = Board(stage, "MovingTarget", Vector3.zero);
                TargetBoardContatiner moving = mover.GetComponent<TargetBoardContatiner>();
                moving.objectPivot = mover;
                moving.pathContainer = Wiring.Child(stage, "MovingPath");
                // The mover's path runs 6 across at height 1.5 and depth 20, and pingPong sends it
                // back and forth between the two ends.
                Wiring.Child(moving.pathContainer, "From").transform.localPosition = new Vector3(-3f, 1.5f, 20f);
                Wiring.Child(moving.pathContainer, "To").transform.localPosition = new Vector3(3f, 1.5f, 20f);
                moving.loopType = iTween.LoopType.pingPong;
                GameObject group = Wiring.Child(stage, "TargetGroup");
                TargetBoardGroupContatiner rebuild = group.AddComponent<TargetBoardGroupContatiner>();
                rebuild.targetObjectList = new GameObject[2];
                for (int i = 0; i < 2; i++)
                {
                    // Makes two half-size boards at (-1, -1.5, 18) and (1, -1.5, 18). Each is
                    // marked for rebuild and has a zero destroy time.
                    GameObject small = Board(group, "GroupTarget" + i, new Vector3(i * 2f - 1f, -1.5f, 18f));
                    small.GetComponent<TargetBoardContatiner>().isReBuildTargetGroup = true;
                    small.GetComponent<TargetBoardContatiner>().damagedDestroyTime = 0f;
                    small.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
                    rebuild.targetObjectList[i] = small;
                }
            }
        }
        return stage;
    }

    // A round board: rings named by their points under "TargetCore", the inner ones a little nearer the shooter.
    static GameObject Board(GameObject parent, string name, Vector3 position)
    {
        GameObject board = parent == null ? new GameObject(name) : Wiring.Child(parent, name);
        board.transform.localPosition = position;
        board.AddComponent<TargetBoardContatiner>();
        board.AddComponent<TargetBoardBase>();
        GameObject core = Wiring.Child(board, "TargetCore");
        for (int point = 10; point >= 1; point--)
        {
            // Point 10 gives size 0.2 at z -0.1, and point 1 gives size 2.0 at z -0.01. Each
            // larger ring sits behind the smaller ones, so from the shooter's side a shot through
            // the middle reaches the 10 box before the larger boxes around it.
            float size = 0.2f * (11 - point);
            Hit(core, point.ToString(), new Vector3(size, size, 0.01f), -0.01f * point);
        }
        return board;
    }

    static GameObject Hit(GameObject parent, string points, Vector3 size, float z)
    {
        GameObject ring = Wiring.Child(parent, points);
        ring.tag = "ScoreHitPoint";
        ring.AddComponent<BoxCollider>().size = size;
        ring.transform.localPosition = new Vector3(0f, 0f, z);
        return ring;
    }

    // A parachute box: hit, it gives its gold or diamonds and drops out.
    static GameObject BonusBox(string name, bool cash)
    {
        GameObject box = new GameObject(name);
        TargetBoardContatiner container = box.AddComponent<TargetBoardContatiner>();
        container.damagedDestroyTime = 0f;
        box.AddComponent<TargetBoardBase>();
        // The hit box is named like a board ring, "2" for cash and "100" for gold, and its layer
        // tells the two kinds apart.
        Hit(box, cash ? "2" : "100", new Vector3(0.8f, 0.8f, 0.8f), 0f).layer = LayerMask.NameToLayer(cash ? "BonusCash" : "BonusGold");
        return box;
    }

    // The bullet: it flies by its own FixedUpdate (kinematic), spins while flying and quivers once stuck.
    static GameObject Bullet(string name)
    {
        GameObject go = new GameObject(name);
        BulletController bullet = go.AddComponent<BulletController>();
        go.AddComponent<Rigidbody>().isKinematic = true;
        bullet.bulletHitObject = Wiring.Child(go, "BulletHit");
        // Both rotation tweens start disabled, so neither turns anything until it is enabled.
        bullet.bulletHitObject.AddComponent<TweenRotation>().enabled = false;
        bullet.bulletObject = Wiring.Child(bullet.bulletHitObject, "BulletResourcePoint");
        bullet.bulletObject.AddComponent<TweenRotation>().enabled = false;
        Wiring.Child(bullet.bulletObject, "windArrow");
        bullet.flyEffectObject = Wiring.Child(go, "FlyEffect");
        return go;
    }

    // A popup over the HUD with its labels; it goes away by itself.
    static GameObject Popup(string name, params string[] labels)
    {
        GameObject popup = new GameObject(name);
        popup.AddComponent<TweenPosition>();
        popup.AddComponent<AutoDestroyObject>().delayTime = 3f;
        foreach (string label in labels)
        {
            int slash = label.LastIndexOf('/');
            // A label with a slash goes under the child named by the part before the slash.
            // "ScoreLabel/ScoreLabelBG" finds ScoreLabel and adds ScoreLabelBG under it. With no
            // slash, slash is -1 and the whole name is added under the popup.
            GameObject parent = slash < 0 ? popup : popup.transform.Find(label.Substring(0, slash)).gameObject;
            Wiring.AddChild<UILabel>(parent, label.Substring(slash + 1));
        }
        return popup;
    }
}
