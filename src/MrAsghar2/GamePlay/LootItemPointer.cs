/*
 * Keeps a scene-wide reference and, when asked, shows pooled pointer objects above uncollected
 * loot items one by one, 0.1 s apart, handing each item its pointer so collecting the item hides
 * it.
 */
using System.Collections;
using UnityEngine;

namespace MrAsghar2.GamePlay
{
    public class LootItemPointer : MonoBehaviour
    {
        public static LootItemPointer instance;

        public GameObject[] pointers;

        void Awake()
        {
            instance = this;
        }

        public void PointItems()
        {
            StartCoroutine("cPointItems");
        }

        IEnumerator cPointItems()
        {
            // Item i is paired with pointer i. Items past the end of the pointer array get none,
            // and a collected item leaves its pointer unused.
            var items = FindObjectsOfType<LootItemController>();

            for (int i = 0; i <= items.Length - 1; i++)
            {
                if (items[i].gameObject != null && !items[i].Clicked && i <= pointers.Length - 1)
                {
                    pointers[i].SetActive(true);
                    pointers[i].transform.position = new Vector3(items[i].transform.position.x, items[i].transform.position.y + Random.Range(1.1f, 1.8f), items[i].transform.position.z);
                    items[i].SetPointer(pointers[i]);

                    yield return new WaitForSeconds(0.1f);
                }
            }
            yield return null;
        }

        public void DeactiveAllPointers()
        {
            for (int a = pointers.Length - 1; a >= 0; a--)
            {
                pointers[a].SetActive(false);
            }
        }
    }
}
