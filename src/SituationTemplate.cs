/*
 * Builds a SituationData from one randomly chosen active child: every value generator under that
 * child fills the same situation, and the child's name is passed out.
 */
using System.Collections.Generic;
using System.Linq;

using LorriTra;

using UnityEngine;

public class SituationTemplate : MonoBehaviour
{
    public SituationData GenerateSituation(out string situationName)
    {
        List<Transform> activeChildren = new List<Transform>();
        foreach (Transform child in transform)
        {
            if (child.gameObject.activeInHierarchy)
            {
                activeChildren.Add(child);
            }
        }

        // Integer Random.Range excludes the maximum, so three active children give index 0, 1 or
        // 2; at least one child must be active.
        int chosenIndex = UnityEngine.Random.Range(0, activeChildren.Count);

        situationName = activeChildren[chosenIndex].name;
        TagValueGeneratorBase[] valueGenerators
            = activeChildren[chosenIndex].GetComponentsInChildren<TagValueGeneratorBase>();

        var situation = new SituationData();

        foreach (var valueGenerator in valueGenerators)
        {
            valueGenerator.PopulateSituationData(situation);
        }

        return situation;
    }
}
