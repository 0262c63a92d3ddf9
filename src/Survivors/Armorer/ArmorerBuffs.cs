using ArmorerMod.Modules;
using RoR2;
using UnityEngine;

namespace ArmorerMod.Survivors.Armorer
{
    public static class ArmorerBuffs
    {
        /// <summary>
        /// Bulk Up, stacking on the Armorer as it is hit.
        /// </summary>
        public static BuffDef armorBuff;
        /// <summary>
        /// Heavy Metal, the stacking debuff the Armorer's attacks leave.
        /// </summary>
        public static BuffDef metalDebuff;
        /// <summary>
        /// Held while Alloyed Bulwark waits for a hit to parry.
        /// </summary>
        public static BuffDef parryBuff;
        /// <summary>
        /// The damage boost Machine Curse gives allies.
        /// </summary>
        public static BuffDef rageBuff;

        public static void Init(AssetBundle assetBundle)
        {
            armorBuff = Content.CreateAndAddBuff("ArmorerBulkUp", assetBundle.LoadAsset<Sprite>("texBulkUpIcon"), Color.white, true, false);
            metalDebuff = Content.CreateAndAddBuff("ArmorerHeavyMetal", assetBundle.LoadAsset<Sprite>("texHeavyMetalIcon"), Color.gray, true, true);
            parryBuff = Content.CreateAndAddBuff("ArmorerParry", assetBundle.LoadAsset<Sprite>("texParryIcon"), Color.yellow, false, false);
            rageBuff = Content.CreateAndAddBuff("ArmorerRage", assetBundle.LoadAsset<Sprite>("texRageIcon"), Color.red, false, false);
        }
    }
}
