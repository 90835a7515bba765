/*
 * Random selection helpers over ITagged objects. Both RandomTaggedForCriteria overloads first
 * build a candidate list, either every object carrying all given tags or a weighted draw per
 * TagConstraints. They then shuffle it, drop objects until at most one per exclusive tag remains,
 * and shuffle again. WeightedRandomElement and IntForGivenProbabilities both roll a point between
 * 0 and the total weight and walk a running sum until it passes that point.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class TagUtils
{
    public static bool debug = false;

    /// <summary>
    /// Removes every digit 0-9, so "wave12b" becomes "waveb".
    /// </summary>
    public static string StripNumbers(string original)
    {
        return System.Text.RegularExpressions.Regex.Replace(original, "[0-9]", string.Empty);
    }

    /// <summary>
    /// Returns an index with chance proportional to its weight. Example: weights {1, 3} total 4; a
    /// roll of 0.5 stops after index 0 (sum 1 &gt; 0.5) and returns 0, while a roll of 2.5 walks to
    /// the end and returns 1. A roll exactly on a boundary goes to the later index because the loop
    /// runs while sum &lt;= roll. An empty array returns -1.
    /// </summary>
    public static int IntForGivenProbabilities(float[] intChances, PRNG random = null)
    {
        float totalProb = 0.0f;

        for(int i = 0; i < intChances.Length; i++)
        {
            totalProb += intChances[i];
        }
        
        float rollPoint = random != null ? random.Range(0f, totalProb) : Random.Range(0f, totalProb);
        
        int typeIdx = 0;
        totalProb = 0.0f;
        while (typeIdx < intChances.Length && totalProb <= rollPoint)
        {
            totalProb += intChances[typeIdx];
            typeIdx++;
        }
        return typeIdx - 1;
    }

    // Shuffles the list in place
    static void Shuffle<T>(this IList<T> list, PRNG random)
    {
        // Swaps each position with a random index anywhere in the list; UnityEngine.Random's int
        // Range excludes Count, so that branch always yields a valid index.
        for (int i = 0; i < list.Count; i++)
        {
            T temp = list[i];
            int randomIndex = random != null ? random.Range(0, list.Count) : Random.Range(0, list.Count);
            list[i] = list[randomIndex];
            list[randomIndex] = temp;
        }
    }

    // given collection of objects, a list of tags, and a list of exclusive tags, generate a random list of objects
    // each object in the collection must implement the ITagged
    public static List<T> RandomTaggedForCriteria<T>(IList<T> collection, IList<string> tags, IList<string> exclusiveTags, PRNG random) where T : ITagged
    {
        List<T> qualifyingObjects = new List<T>();
        foreach (T obj in collection)
        {
            bool isQualified = true;
            // An object qualifies only if it carries every tag; an empty tags list lets all
            // objects through.
            foreach (string tag in tags)
            {
                isQualified &= obj.Tags.Contains(tag);
            }

            if (isQualified)
            {
                qualifyingObjects.Add(obj);
            }
        }

        Shuffle(qualifyingObjects, random);

        if (exclusiveTags != null)
        {
            // This reorders the caller's exclusiveTags list in place.
            Shuffle(exclusiveTags, random);
            foreach (string exclusiveTag in exclusiveTags)
            {
                List<T> objectsToRemove = new List<T>();
                foreach (T enemy in qualifyingObjects)
                {
                    if (enemy.Tags.Contains(exclusiveTag))
                    {
                        objectsToRemove.Add(enemy);
                    }
                }

                // Starting at 1 keeps the first object with this tag in the shuffled order and
                // drops the rest, so at most one survives per exclusive tag.
                for (var i = 1; i < objectsToRemove.Count; i++)
                {
                    qualifyingObjects.Remove(objectsToRemove[i]);
                }
            }
        }
        
        Shuffle(qualifyingObjects, random);

        return qualifyingObjects;
    }

    // Given items and weights, pick an item randomly. Heavier weights mean the item has a higher chance to be picked.
    public static T WeightedRandomElement<T>(List<T> items, PRNG random = null) where T : ITagged
    {
        float totalProbability = 0.0f;
        for (int i = 0; i < items.Count; i++) 
		{
            totalProbability += items[i].Chance;
        }

        float rollPoint = random != null ? random.Range(0f, totalProbability) : Random.Range(0f, totalProbability);

        int itemIdx = 0;
        totalProbability = 0.0f;
        while (itemIdx < items.Count && totalProbability <= rollPoint)
        {
            totalProbability += items[itemIdx].Chance;
            itemIdx++;
        }
        // On an empty list itemIdx stays 0 and items[-1] throws; otherwise the walk matches
        // IntForGivenProbabilities, using each item's Chance as its weight.
        return items[itemIdx - 1];
    }

    /// <summary>
    /// Picks objects constraint by constraint, in shuffled constraint order. random is called
    /// directly here, so it must not be null.
    /// </summary>
    public static List<T> RandomTaggedForCriteria<T>(IList<T> collection, IList<TagConstraints> tagConstraints, IList<string> exclusiveTags, PRNG random) where T : ITagged
    {
        List<T> prioritizedObjects = new List<T>();
        // Copies the constraints before shuffling so the caller's list keeps its order.
        tagConstraints = new List<TagConstraints>(tagConstraints);
        Shuffle(tagConstraints, random);

        foreach (TagConstraints constraint in tagConstraints)
        {
            List<T> qualifyingObjects = new List<T>();

            // pick a random number between the min and max
            int numberForTag = random.Range(constraint.min, constraint.max + 1);

            // populate a list of qualifying objects
            for (int i = 0; i < collection.Count; i++)
            {
                T agent = collection[i];

                if (MatchesTags(agent, constraint))
                {
                    if (prioritizedObjects.Contains(agent))
                    {
                        // Objects already picked for an earlier constraint count toward this
                        // quota. Example: a draw of 3 with one matching object already picked
                        // leaves 2 to draw; a negative result draws none.
                        numberForTag -= 1;
                    }
                    else
                    {
                        qualifyingObjects.Add(agent);
                    }
                }
            }

            // based on the number chosen, weight-choose a random number of agents from that pool
            for (int i = 0; i < numberForTag && qualifyingObjects.Count > 0; i++)
            {
                T pickedAgent = WeightedRandomElement(qualifyingObjects, random);
                prioritizedObjects.Add(pickedAgent);
                // Removing each pick takes it out of the pool; the loop ends early once the pool
                // is empty.
                qualifyingObjects.Remove(pickedAgent);
            }
        }

        Shuffle(prioritizedObjects, random);

        if (exclusiveTags != null)
        {
            // A fresh copy of the list, since it isn't owned by us and we want to avoid side effects.
            exclusiveTags = new List<string>(exclusiveTags);
            Shuffle(exclusiveTags, random);
            for (int i = 0; i < exclusiveTags.Count; i++)
            {
                List<T> objectsToRemove = new List<T>();
                foreach (T enemy in prioritizedObjects)
                {
                    if (enemy.Tags.Contains(exclusiveTags[i]))
                    {
                        objectsToRemove.Add(enemy);
                    }
                }

                // As in the other overload, j starts at 1 so the first matching object is kept.
                for (var j = 1; j < objectsToRemove.Count; j++)
                {
                    prioritizedObjects.Remove(objectsToRemove[j]);
                }
            }
        }

        Shuffle(prioritizedObjects, random);

        return prioritizedObjects;
    }

    /// <summary>
    /// A prerequisite matches either a tag in item.Tags or the item's name itself, and all must
    /// match; null or empty prerequisites match everything.
    /// </summary>
    static bool MatchesTags(ITagged item, TagConstraints constraints)
    {
        if (constraints.prerequisiteTags == null)
        {
            return true;
        }

        foreach (string constraintTag in constraints.prerequisiteTags)
        {
            if (!item.Tags.Contains(constraintTag) && item.name != constraintTag)
            {
                return false;
            }
        }

        return true;
    }
}
