/*
 * Gives a tree a random mesh for its type and a uniform scale. Randomize picks a variant index,
 * instantiates the matching prefab only to copy its mesh into this object's MeshFilter and take
 * its name, then destroys that temporary instance.
 */
using UnityEngine;

/// <summary>
/// Controler of tree object.
/// </summary>
public class TreeController : EnvironmentController
{
  public enum Type
  {
    PINE,
    DECIDOUS,
    PALM,
    MARSCH
  }

  /// <summary>
  /// Tree type
  /// </summary>
  public Type _name;

  private int GetPrefabsCount()
  {
    // Pine has nine model variants; every other type has three.
    return(_name == Type.PINE ? 9 : 3);
  }

  /// <summary>
  /// Determines prefab name
  /// </summary>
  /// <returns>The prefab name.</returns>
  /// <param name="index">Index.</param>
  private string GetPrefabName(int index)
  {
    if (_name == Type.PINE)
    {
      return("pineTree" + index.ToString() + "Prefab");
    }

    if (_name == Type.PALM)
    {
      return("palmTree" + index.ToString() + "Prefab");
    }
    if (_name == Type.MARSCH)
    {
      return ("marschTree" + index.ToString() + "Prefab");
    }
    if (_name == Type.DECIDOUS)
    {
      return ("decidousTree" + index.ToString() + "Prefab");
    }

    // Reached only for a value outside the four named types.
    return(null);
  }

  /// <summary>
  /// Loads the random model.
  /// </summary>
  public void Randomize(float scale)
  {
    // The integer Random.Range excludes its upper bound, so the +1 yields 1 to 9 for pine and 1 to
    // 3 otherwise.
    int index = Random.Range(1, GetPrefabsCount() + 1);
    string name = GetPrefabName(index);

    GameObject go = UnityHelper.CreatePrefab("worldMap/environment/" + name, null, name);

    MeshFilter mf1 = go.GetComponent<MeshFilter>();
    MeshFilter mf2 = gameObject.GetComponent<MeshFilter>();
    mf2.mesh = mf1.mesh;

    this.name = go.name;

    // The instance served only as a source for the mesh and name.
    Destroy(go);

    transform.localScale = new Vector3(scale, scale, scale);
  }
}
