/*
 * Contract that TagUtils filters and weights on: a tag list, a pick chance and a name.
 */
using System.Collections.Generic;

public interface ITagged 
{
    List<string> Tags { get; }
	float Chance { get; }
	string name { get; }
}
