using UnityEngine;

namespace ArmorerMod.Modules
{
    /// <summary>
    /// What a character's body prefab is built from.
    /// </summary>
    public class BodyInfo
    {
        public string bodyName;
        public string bodyNameToken;
        public string subtitleNameToken;

        public Texture characterPortrait;
        public Color bodyColor;
        public float sortPosition;

        public GameObject crosshair;
        public GameObject podPrefab;

        public float maxHealth;
        public float healthRegen;
        public float armor;
        public int jumpCount;
        public float damage;
        public float damageGrowth;
    }

    /// <summary>
    /// A renderer of the model, by the name of the model's child that holds it.
    /// </summary>
    public class CustomRendererInfo
    {
        public string childName;
    }
}
