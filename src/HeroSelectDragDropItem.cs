/*
 * Lets a team slot's hero be dragged onto another slot. The local position is recorded when the
 * drag starts. On release, a drop that lands on no slot tweens the item back there over 0.2
 * seconds. A drop on a slot swaps the heroes of the two slots.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Examples/Drag and Drop Item (Example)")]
public class HeroSelectDragDropItem : UIDragDropItem {
    public HeroSlotControl cur_slot;
    private Vector3 _last_pos = Vector3.zero;

    protected override void StartDragging() {
        _last_pos = transform.localPosition;
        base.StartDragging();
    }

    protected override void OnDragDropRelease(GameObject surface) {
        HeroSlotControl drop_to = null;
        if (surface != null) {

            print("drop to:" + surface.name);
            // The target slot is looked for on the parent of the surface under the drop.
            if(surface.transform.parent != null)
                drop_to = surface.transform.parent.GetComponent<HeroSlotControl>();
        }
        base.OnDragDropRelease(surface);

        if(drop_to == null)
        {
            iTween.MoveTo(gameObject, iTween.Hash("position", _last_pos, "islocal", true, "time", 0.2f));
        }
        else
        {
            // Both heroes are read before either slot changes. Each non-null hero gets its new
            // position before it is set into its new slot. A null hero simply empties the slot it
            // moves to.
            CharControl hero1 = drop_to.GetHero();
            CharControl hero2 = cur_slot.GetHero();
            if(hero2 != null)
                hero2.SetPosition(drop_to._hero_pos);
            drop_to.SetHeroIn(hero2);
            if (hero1 != null)
                hero1.SetPosition(cur_slot._hero_pos);
            cur_slot.SetHeroIn(hero1);
        }
    }
}
