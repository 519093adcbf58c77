using UnityEngine;

// The battle stages' two swaying boards, the rival's 6 m right of the player's (where a replayed shot lands), at each mode's
// distance: body rings 1..10 round MultiAIManager's 10-point aim, the head rings 11 and 12 round its 12-point aim;
// a hit swells the head or body model, not the rings.
public static class BattlePrefabs
{
    public static void Boards(GameObject stage, string name)
    {
        float z = name == "Stage_Multi_1" ? 14.44f : name == "Stage_Multi_2" || name == "Stage_Offline_Battle" ? 19.73f : 29.44f;
        Board(stage, "NormalCircleTarget_My", 0f, z);
        Board(stage, "NormalCircleTarget_Rival", 6f, z);
    }

    static void Board(GameObject stage, string name, float x, float z)
    {
        GameObject board = Wiring.Child(stage, name);
        board.transform.localPosition = new Vector3(x, 0f, z);
        TweenPosition sway = board.AddComponent<TweenPosition>();
        sway.from = new Vector3(x - 0.02f, 0f, z);
        sway.to = new Vector3(x + 0.02f, 0f, z);
        sway.style = UITweener.Style.PingPong;
        board.AddComponent<TargetBoardContatiner>();
        TargetBoardBase target = board.AddComponent<TargetBoardBase>();
        target.multiTargetResourceBaseHead = Wiring.Child(board, "Head");
        target.multiTargetResourceBaseBody = Wiring.Child(board, "Body");
        Wiring.Child(board, "BlockGuard");
        GameObject core = Wiring.Child(board, "TargetCore");
        for (int point = 1; point <= 12; point++)
        {
            GameObject ring = Wiring.Child(core, point.ToString());
            ring.tag = "ScoreHitPoint";
            float half = point > 10 ? 0.1f * (13 - point) : point == 10 ? 0.05f : 0.1f * (10 - point);
            ring.AddComponent<BoxCollider>().size = new Vector3(half * 2f, half * 2f, 0.005f);
            ring.transform.localPosition = point > 10 ? new Vector3(0f, 2.62f, 0.21f + 0.01f * (12 - point)) : new Vector3(0f, 1.45f, 0.01f * (10 - point));
        }
    }
}
