/*
 * Shows or hides the Displayer child of the item's model for a given character. With no character,
 * the whole Displayer is hidden. Otherwise at most one of its children is made active, chosen from
 * the character's tops id. BMachineItem calls ShowDisplayer whenever the character it tracks
 * changes.
 */
using UnityEngine;
using Game.Main.Model;
using Game.Core;
using Game.Manager;
using Game.Const;
using Game.XH;
using Game.Main.View;

namespace Game.Component
{
    public class BMachineDisplayerItem : BaseItem
    {
        public BMachineDisplayerItem() : base() { }

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
        }

        public void ShowDisplayer(CharacterItem item)
        {
            Transform displayer = model.Find("Displayer");
            if (item == null)
            {
                displayer.SetObjectActive(false);
            }
            else
            {
                displayer.SetObjectActive(true);
                int tops = item.GetTopsId();
                int idx = 2;
                // Tops ids 5 through 11 pick child 0 or 1 at random, because the int overload of
                // Random.Range excludes its upper bound 2. Any other id, such as 4 or 12, shows
                // child 2.
                if (tops > 4 && tops < 12)
                {
                    idx = Random.Range(0, 2);
                }

                int count = displayer.childCount;
                for (int i = 0; i < count; i++)
                {
                    if (i == idx)
                    {
                        displayer.GetChild(i).gameObject.SetActive(true);
                    }
                    else
                    {
                        displayer.GetChild(i).gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
