/*
 * Handler signature receiving a list of integers, passed by reference and not copied.
 */
using System.Collections.Generic;

public delegate void ListHandler(List<int> value);
