/*
 * Builds the lobby's prefabs by Resources path. Each one is a GameObject named after the last path
 * segment, given the NGUI components and the controller that path needs. An unknown path returns
 * null, which lets Prefabs.Build try the stage and shop builders next.
 */
using UnityEngine;

// Prefabs the lobby instantiates.
public static class LobbyPrefabs
{
    public static GameObject Build(string path)
    {
        // Example: Prefabs/UI/MapBGLine names the object MapBGLine; a path with no slash keeps its
        // whole text, since LastIndexOf gives -1.
        GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
        switch (path)
        {
            case "Prefabs/UI/StageViewBackground": go.AddComponent<UITexture>(); break;
            case "Prefabs/UI/MapBGLine": go.AddComponent<UISprite>(); break;
            case "Prefabs/UI/StagePointContainer":
                go.AddComponent<UIButton>();
                Wiring.Add<StagePointContainer>(go).nowStageRay = null;
                break;
            case "Prefabs/UI/SingleModeButton":
                go.AddComponent<UIButton>();
                SingleModeButtonController mode = Wiring.Add<SingleModeButtonController>(go);
                mode.eventListener = null;
                Wiring.Under(mode.lockButton, mode.limitStageLabel);
                break;
            case "Prefabs/UI/LanguageTypeSelectButton":
                go.AddComponent<UIButton>();
                go.AddComponent<UISprite>();
                Wiring.Add<LanguageTypeSelectButton>(go);
                break;
            case "Prefabs/UI/PopupDialogController":
                go.AddComponent<UIPanel>();
                PopupDialogController popup = Wiring.Add<PopupDialogController>(go);
                popup.eventListnerObject = null;
                foreach (string button in new[] { "ConfirmButton", "CancelButton", "MoreGameButton" })
                    Wiring.AddChild<UILabel>(Wiring.Child(popup.dialogButtons.gameObject, button), "Label");
                break;
            case "Prefabs/UI/MoreGameContainer":
                go.AddComponent<MoreGameContainer>().moreGameItemContainerPrefab = Resources.Load<GameObject>("Prefabs/UI/MoreGameItemContainer");
                Wiring.Fill(go.GetComponent<MoreGameContainer>(), 0);
                break;
            case "Prefabs/UI/MoreGameItemContainer":
                go.AddComponent<UIButton>();
                Wiring.Add<MoreGameItemContainer>(go);
                break;
            default: return null;
        }
        return go;
    }
}
