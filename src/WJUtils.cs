using UnityEngine;

public static class WJUtils
{
 /// <summary>
 /// Loads the prefab at path from Resources and instantiates it under parent.
 /// </summary>
 public static GameObject InstantiatePrefab(string path, GameObject parent)
 {
  return GameObject.Instantiate(Resources.Load<GameObject>(path), parent.transform);
 }

 /// <summary>
 /// The component T of the first descendant of root named name, or null.
 /// </summary>
 public static T FindComponent<T>(GameObject root, string name) where T : Component
 {
  GameObject gm = FindGameObjectByName(root, name);
  return gm == null ? null : gm.GetComponent<T>();
 }

 /// <summary>
 /// The first descendant of root named name, inactive ones included, or null.
 /// </summary>
 public static GameObject FindGameObjectByName(GameObject root, string name)
 {
  for (int i = 0; i < root.transform.childCount; i++)
  {
   GameObject child = root.transform.GetChild(i).gameObject;
   GameObject found = child.name == name ? child : FindGameObjectByName(child, name);
   if (found != null)
   {
    return found;
   }
  }
  return null;
 }
}
