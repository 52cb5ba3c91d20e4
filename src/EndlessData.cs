/*
 * Plain container with one public string field, testSegment.
 */
using UnityEngine;

public class EndlessData
{
    public string testSegment;
}
