/*
 * Creates NumberOfNPC objects at the origin, each showing a yellow "@" at font size 96. With
 * SpawnType 0 they use TextMeshPro. Any other value uses the legacy TextMesh with TheFont.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour
    {
        public int SpawnType;
        public int NumberOfNPC = 12;
        public Font TheFont;

        void Awake()
        {
        }

        void Start()
        {
            for (int i = 0; i < NumberOfNPC; i++)
            {
                // SpawnType is checked on every pass, but it does not change inside the loop, so
                // all objects get the same text component type.
                if (SpawnType == 0)
                {
                    GameObject go = new GameObject();
                    // Every object is placed at the origin, so all of them overlap.
                    go.transform.position = new Vector3(0, 0, 0);
                    TextMeshPro textMeshComponent = go.AddComponent<TextMeshPro>();
                    textMeshComponent.alignment = TextAlignmentOptions.Center;
                    textMeshComponent.fontSize = 96;
                    textMeshComponent.text = "@";
                    // Color32(255, 255, 0, 255) is fully opaque yellow.
                    textMeshComponent.color = new Color32(255, 255, 0, 255);

                }
                else
                {
                    GameObject go;
                    go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);
                    TextMesh textMeshComponent = go.AddComponent<TextMesh>();
                    // This branch needs TheFont to be assigned. Its material goes on the renderer
                    // and the font on the TextMesh, and both are set.
                    textMeshComponent.GetComponent<Renderer>().sharedMaterial = TheFont.material;
                    textMeshComponent.font = TheFont;
                    textMeshComponent.anchor = TextAnchor.MiddleCenter;
                    textMeshComponent.fontSize = 96;
                    textMeshComponent.color = new Color32(255, 255, 0, 255);
                    textMeshComponent.text = "@";
                }

            }

        }
    }
}
