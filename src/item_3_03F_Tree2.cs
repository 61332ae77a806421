/*
 * Second tree item: registering enables it and hooks an empty logic handler. It supplies its
 * StandHelper as a stand point.
 */
using UnityEngine;

public class item_3_03F_Tree2 : AItem {

    public item_3_03F_Tree2() : base() {
    }

    void OnTarget() {
      
    }

    public override GameObject GetStandHelper() {
        return helpers["StandHelper"];
    }

    void OnLogic() {
    }

    public override void AwakeItem() {
    }

    public override void RegisterItem() {
        Enable();
        onLogic += OnLogic;
    }
}
