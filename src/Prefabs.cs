/*
 * Holds only the private base folder path for prefab resources.
 */
using UnityEngine;

public class Prefabs
{
    private const string mainFolder = "Prefabs/";
}
