/*
 * At start, picks distinct random points among the children of each floor's parent transform and
 * spawns one amulet prefab at each. The per-floor counts default to 2, 0 and 2, and the second
 * floor's count comes only from the Inspector.
 */
using System.Collections.Generic;
using UnityEngine;

public class AmuletSpawner_Script : MonoBehaviour
{
    [SerializeField] private Transform FirstFloorPositions;
    [SerializeField] private int FrstFlrAmuletCount = 2;
    [SerializeField] private Transform SecondFloorAmuletPositions;
    [SerializeField] private int ScndFlrAmuletCount;
    [SerializeField] private Transform ThirdFloorAmuletPositions;
    [SerializeField] private int ThrdFlrAmuletCount = 2;

    [SerializeField] GameObject AmuletPrefab;

    void Start()
    {
        SplitAmuletOnFloor(FirstFloorPositions, FrstFlrAmuletCount);
        SplitAmuletOnFloor(SecondFloorAmuletPositions,ScndFlrAmuletCount);
        SplitAmuletOnFloor(ThirdFloorAmuletPositions,ThrdFlrAmuletCount);
    }

    void SplitAmuletOnFloor(Transform Floor, int AmuletCount)
    {
        List<Transform> PossiblePositions = new List<Transform>();
        foreach (Transform pos in Floor)
        {
            PossiblePositions.Add(pos);
        }

        for (int i = 0; i < AmuletCount; i++)
        {
            // The integer Random.Range excludes the count. With 4 points and 2 amulets, the first
            // pick is index 0–3, and after removal the second is 0–2 of the remaining points, so
            // no spot is reused.
            Transform chosenPos = PossiblePositions[Random.Range(0, PossiblePositions.Count)];

            Instantiate(AmuletPrefab, chosenPos.position, chosenPos.rotation);
            PossiblePositions.Remove(chosenPos);
        }
    }
}
