/*
 * Asset data for one boss type, created from the editor's Boss menu; BossController reads Parts
 * from it.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "Boss", menuName = "Boss",order =1)]
public class BossObject : ScriptableObject
{
    public int Rows;
    public int MaxWidth;

    public Transform View;
    public Vector2 ViewSpawnPos;

    public int Parts;
}
