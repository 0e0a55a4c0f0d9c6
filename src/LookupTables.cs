/*
 * Five shared static tables mapping strings to ints; none is given a value here, so each starts as
 * null.
 */
using System;
using System.Collections.Generic;

internal class LookupTables
{
  internal static Dictionary<string, int> PageIds;
  internal static Dictionary<string, int> TimeStamps;
  internal static Dictionary<string, int> Sizes;
  internal static Dictionary<string, int> Flags;
  internal static Dictionary<string, int> Tags;
}
