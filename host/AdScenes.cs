using UnityEngine;

// The ad and billing test scenes (named after their scripts) and AdViewScene, which AdMobMediationTest opens.
public static class AdScenes
{
    public static bool Build(string name)
    {
        if (name != "AdMobMediationTest" && name != "ADTest" && name != "VelrovoGoogleIABTest") return name == "AdViewScene";
        GameObject root = Wiring.Root(name);
        root.AddComponent<UIRoot>();
        if (name == "AdMobMediationTest") Wiring.Add<AdMobMediationTest>(root).loadingTopPanel.SetActive(false);
        else if (name == "ADTest") Wiring.Add<ADTest>(root).loadingTopPanel.SetActive(false);
        else // the answers' list with its label, a buy button named after each item id
        {
            VelrovoGoogleIABTestController test = Wiring.Add<VelrovoGoogleIABTestController>(root);
            test.stateList.gameObject.AddComponent<UILabel>();
            foreach (string sku in test.itemIDs.Split(',')) Wiring.Child(root, sku);
        }
        root.SetActive(true);
        return true;
    }
}
