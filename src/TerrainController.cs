/*
 * A component whose Start and Update are both empty.
 */
using UnityEngine;

public class TerrainController : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
