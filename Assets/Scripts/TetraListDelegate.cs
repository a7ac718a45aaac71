/*
 * Callback signature receiving a list of Tetra objects, passed by reference.
 */
using System.Collections.Generic;

public delegate void TetraListDelegate(List<Tetra> tetras);
