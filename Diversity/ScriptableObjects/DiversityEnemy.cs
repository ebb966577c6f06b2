/*
 * Unity asset type, creatable from the editor menu, holding an enemy's maximum amount and three
 * flags that default to true.
 */
using UnityEngine;

namespace Diversity.ScriptableObjects;

[CreateAssetMenu(fileName = "Diversity Enemy", menuName = "ScriptableObjects/DiversityEnemy")]
public class DiversityEnemy : ScriptableObject
{
    public int enemyMaxAmount;

    public bool spawnAffectedByHazardLevel = true;
    public bool spawnAffectedByCurrentTime = true;
    public bool spawnAffectedAverageInsanity = true;
}
