using RoR2;
using System.Collections.Generic;
using UnityEngine;

namespace ArmorerMod.Modules
{
    /// <summary>
    /// Skin defs over a model's renderers.
    /// </summary>
    public static class Skins
    {
        /// <summary>
        /// The skin gets its own copy of the renderer infos, so setting a material on it leaves
        /// the model and the other skins as they are.
        /// </summary>
        public static SkinDef CreateSkinDef(string skinName, Sprite skinIcon, CharacterModel.RendererInfo[] defaultRendererInfos, GameObject root, UnlockableDef unlockableDef)
        {
            SkinDef skinDef = ScriptableObject.CreateInstance<SkinDef>();
            skinDef.name = skinName;
            skinDef.nameToken = skinName;
            skinDef.icon = skinIcon;
            skinDef.rootObject = root;
            skinDef.unlockableDef = unlockableDef;
            skinDef.rendererInfos = (CharacterModel.RendererInfo[])defaultRendererInfos.Clone();
            skinDef.meshReplacements = new SkinDef.MeshReplacement[0];
            return skinDef;
        }

        /// <summary>
        /// One mesh from the bundle for each renderer whose name is given; a null name keeps the
        /// renderer's own mesh.
        /// </summary>
        public static SkinDef.MeshReplacement[] getMeshReplacements(AssetBundle assetBundle, CharacterModel.RendererInfo[] defaultRendererInfos, params string[] meshes)
        {
            List<SkinDef.MeshReplacement> meshReplacements = new List<SkinDef.MeshReplacement>();
            for (int i = 0; i < defaultRendererInfos.Length; i++)
            {
                if (string.IsNullOrEmpty(meshes[i]))
                    continue;

                meshReplacements.Add(new SkinDef.MeshReplacement
                {
                    renderer = defaultRendererInfos[i].renderer,
                    mesh = assetBundle.LoadAsset<Mesh>(meshes[i])
                });
            }
            return meshReplacements.ToArray();
        }
    }

    public static class Materials
    {
        public static Material LoadMaterial(AssetBundle assetBundle, string materialName) => assetBundle.LoadAsset<Material>(materialName);
    }

    public static class Asset
    {
        public static GameObject LoadCrosshair(string crosshairName) => LegacyResourcesAPI.Load<GameObject>("Prefabs/Crosshair/" + crosshairName + "Crosshair");
    }
}
