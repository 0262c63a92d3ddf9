using ArmorerMod.Modules;
using RoR2;
using System.Collections.Generic;

namespace ArmorerMod.Survivors.Armorer
{
    public class ArmorerItemDisplays : ItemDisplaysBase
    {
        /// <summary>
        /// No rules: item displays are placed on the model's art, which is not in the bundle.
        /// </summary>
        protected override void SetItemDisplayRules(List<ItemDisplayRuleSet.KeyAssetRuleGroup> itemDisplayRules)
        {
        }
    }
}
