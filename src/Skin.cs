using UnityEngine;

[System.Serializable]
public class Skin
{
    public int Cost;
    public bool IsUnlocked;
    /// <summary>
    /// The car that GameManager brings into play.
    /// </summary>
    public Transform Prefab;
    public GameObject Prevew;
}
