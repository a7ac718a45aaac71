/*
 * Handler signature receiving a string-keyed dictionary of untyped values.
 */
using System.Collections.Generic;

public delegate void LevelRateHandler (Dictionary<string, object> dict);
