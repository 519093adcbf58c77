/*
 * Builds the shop UI prefabs in code from a resource path. Each case names a new GameObject after
 * the path's last segment and lets Wiring fill its container's fields with child objects. It then
 * adds the few parts the fill does not make. The charge shop and equipment view are passed on to
 * ShopScene, so they get the same tabs and layout as the lobby's copies. A path not in the switch
 * gives null.
 */
using UnityEngine;

// Prefabs the equipment and charge/package shops instantiate.
public static class ShopPrefabs
{
    public static GameObject Build(string path)
    {
        GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
        switch (path)
        {
            case "Prefabs/UI/ItemIconContainer":
                go.AddComponent<UIButton>();
                Wiring.Add<ItemIconContainer>(go).selectedLine = Wiring.Child(go, "SelectedLine");
                Wiring.AddChild<UISprite>(go.GetComponent<ItemIconContainer>().priceLabel.gameObject, "Icon");
                return go;
            case "Prefabs/UI/HelpItemContainer":
                go.AddComponent<UIButton>();
                // The SelectedLine child is set before Wiring.Add runs. Add reuses this same
                // component instead of adding a second one, so the fill sees the field already set
                // and keeps it.
                go.AddComponent<HelpItemContainer>().selectedLine = Wiring.Child(go, "SelectedLine");
                HelpItemContainer help = Wiring.Add<HelpItemContainer>(go);
                Wiring.Under(help.limitedBG, help.limitedLevelLabel);
                // The item's picture (placeholder art: the sprite is named after the object).
                help.diableWindItem.AddComponent<UISprite>().spriteName = help.diableWindItem.name;
                help.zoomItem.AddComponent<UISprite>().spriteName = help.zoomItem.name;
                return go;
            case "Prefabs/UI/ChargeItemContainer":
                ChargeItemContainer charge = Wiring.Add<ChargeItemContainer>(go);
                Wiring.Under(charge.bonusValue, charge.bonusLabel);
                return go;
            case "Prefabs/UI/PackageItemContainer":
                Wiring.Add<PackageItemContainer>(go);
                return go;
            case "Prefabs/UI/ChargeShopContainer":
                ShopScene.ChargeShop(Wiring.Add<ChargeShopContainer>(go));
                return go;
            case "Prefabs/UI/EquipmentViewContainer":
                ShopScene.Equipment(Wiring.Add<EquipmentViewContainer>(go));
                return go;
        }
        return null;
    }
}
